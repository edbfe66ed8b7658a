/*
 * The character-creation scene: choosing the summoner and the player's name.
 */
public class Scene_SelectCharacter : Scene_Base
{
	protected override void Awake()
	{
		base.Awake();
		Open("Panel_SelectCharacter");
	}
}
