// Stand-in for 2D Toolkit's sprite components (tk2dSprite, tk2dAnimatedSprite, tk2dTextMesh): sprite
// ids come from one name table, so a name always gets the same id; a text mesh shows its text and
// colour once they are committed.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	private static readonly List<string> spriteNames = new List<string>();

	public int spriteId;
	public Color color = Color.white;

	public string SpriteName { get { return spriteId < spriteNames.Count ? spriteNames[spriteId] : string.Empty; } }

	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id < 0) {
			spriteNames.Add(name);
			id = spriteNames.Count - 1;
		}
		return id;
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public string clipName = string.Empty;
	public int frame;
	public bool playing;

	public void Play(string name)
	{
		clipName = name;
		PlayFromFrame(0);
	}

	public void PlayFromFrame(int frame)
	{
		this.frame = frame;
		playing = true;
	}

	public void Pause() { playing = false; }

	public void SetFrame(int frame) { this.frame = frame; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
	public string shownText = string.Empty;
	public Color shownColor = Color.white;

	public void Commit()
	{
		shownText = text;
		shownColor = color;
	}
}
