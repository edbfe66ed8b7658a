/*
 * Singleton component that renames its GameObject to a fixed name when it starts.
 */
using UnityEngine;

using JiniUtilities;

public class UIInstantPanelWrapper : MonoSingleton<UIInstantPanelWrapper>
{
	void Start () 
	{
        base.name = "InstantPanelWrapper";
    }
}
