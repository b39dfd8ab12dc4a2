// Stand-in for 2D Toolkit's sprite (the plug-in is not served). The sprite art is missing: a sprite is its name only.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSprite : MonoBehaviour
{
	[SerializeField] string spriteName;

	public void SetSprite(string name) { spriteName = name; }

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return new tk2dSpriteDefinition { name = spriteName }; }
}
