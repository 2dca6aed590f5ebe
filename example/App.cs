using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the app: loads the scene, runs its frames and passes taps, typing and
/// the app going to the background in.
/// </summary>
public static class App
{
    /// <summary>Builds and loads the scene afresh and runs its first frame, in which MainFlow starts.</summary>
    public static MainFlow Start()
    {
        EngineHost.Reset();
        MainFlow flow = Scene.Build();
        EngineHost.Load();
        EngineHost.Frame();
        return flow;
    }

    /// <summary>The k-th (from 1) object named name that is active in the hierarchy.</summary>
    public static GameObject Find(string name, int k = 1)
    {
        GameObject found = EngineHost.Roots.SelectMany(Active).Where(go => go.name == name).Skip(k - 1).FirstOrDefault();
        return found ?? throw new ArgumentException("no active object " + name + (k > 1 ? " " + k : string.Empty));
    }

    /// <summary>A pointer down and up on the object, then its Button's click or its Toggle's flip.</summary>
    public static void Tap(string name, int k = 1)
    {
        GameObject go = Find(name, k);
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        foreach (EventTriggerType type in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp })
        {
            foreach (EventTrigger.Entry entry in trigger?.triggers.Where(e => e.eventID == type).ToList() ?? new())
            {
                entry.callback.Invoke(new BaseEventData());
            }
        }
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable == null || !selectable.interactable) { return; }
        if (selectable is Button button) { button.onClick.Invoke(); }
        if (selectable is Toggle toggle) { toggle.isOn = !toggle.isOn; }
    }

    /// <summary>Sets the input field's text, then ends the edit.</summary>
    public static void Type(string name, string text)
    {
        InputField field = Find(name).GetComponent<InputField>();
        field.text = text;
        field.onEndEdit.Invoke(field.text);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / EngineHost.FixedDeltaTime); i++) { EngineHost.Frame(); }
    }

    /// <summary>Each active object in hierarchy order, indented by depth, with what it shows.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (GameObject go in EngineHost.Roots.SelectMany(Active))
        {
            int depth = 0;
            for (Transform t = go.transform.parent; t != null; t = t.parent) { depth++; }
            string shown = go.GetComponent<Text>()?.text ?? go.GetComponent<InputField>()?.text ?? go.GetComponent<Image>()?.sprite?.name;
            Toggle toggle = go.GetComponent<Toggle>();
            screen.Append(' ', depth * 2).Append(go.name);
            if (toggle != null) { screen.Append(toggle.isOn ? " (on)" : " (off)"); }
            if (!string.IsNullOrEmpty(shown)) { screen.Append(": ").Append(shown.Replace("\n", " / ")); }
            screen.AppendLine();
        }
        return screen.ToString();
    }

    private static System.Collections.Generic.IEnumerable<GameObject> Active(GameObject go)
    {
        if (!go.activeSelf) { return Enumerable.Empty<GameObject>(); }
        return new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => Active(go.transform.GetChild(i).gameObject)));
    }
}
