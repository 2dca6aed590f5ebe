// A plain stand-in for the game engine's API: sound, art, canvases, animation and text layout.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    /// <summary>No speaker here: prints the clip's name instead of playing it, unless muted.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute && clip != null)
            {
                Console.WriteLine("sound: " + clip.name);
            }
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1;
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>Nothing is drawn here, so playing a state changes nothing.</summary>
    public class Animator : Behaviour
    {
        public void Play(int stateNameHash)
        {
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default,
        NumberPad
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
    }

    /// <summary>
    /// A plain fixed-width layout: each character is half the font size wide and each line one font
    /// size high, starting at (0, 0) and going down.
    /// </summary>
    public class TextGenerator
    {
        public IList<UICharInfo> characters { get; } = new List<UICharInfo>();

        internal TextGenerator(string text, int fontSize)
        {
            int column = 0, line = 0;
            foreach (char c in text)
            {
                characters.Add(new UICharInfo { cursorPos = new Vector2(column * fontSize / 2f, -line * fontSize) });
                if (c == '\n') { line++; column = 0; }
                else { column++; }
            }
        }
    }
}
