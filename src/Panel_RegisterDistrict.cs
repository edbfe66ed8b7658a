/*
 * The battlefield step of a battle's set-up, named by the battle states (Show_Panel). Filled in
 * with the battle set-up work.
 */
using UnityEngine;

public class Panel_RegisterDistrict : Panel_Base
{
}
