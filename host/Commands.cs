// The typed commands of the start, one a line: they stand in for the player's touches (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class Commands
{
    float waiting;

    /// <summary>True while a `wait` is running: the loop keeps running frames and holds the next commands.</summary>
    public bool Busy { get { return waiting > 0; } }

    /// <summary>True from `pause` to `resume`: the app is in the background and gets no frames.</summary>
    public bool Paused { get; private set; }

    public void Advance(float dt) { waiting -= dt; }

    /// <summary>Runs one command line; false for `quit`.</summary>
    public bool Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "call": Call(words[1], words.Skip(2).ToArray()); break;
                case "tap": Tap(words[1], int.Parse(words[2])); break;
                case "press": Press(words[1]); break;
                case "type": Type(string.Join(" ", words.Skip(1))); break;
                case "drag": Drag(words[1], words[2]); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
                case "pause": EngineLoop.Pause(Paused = true); break;
                case "resume": EngineLoop.Pause(Paused = false); break;
                case "wait": waiting = float.Parse(words[1], CultureInfo.InvariantCulture); break;
                case "screen": Console.WriteLine(Screen()); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("command failed: " + (e is TargetInvocationException ? e.InnerException : e).Message);
        }
        return true;
    }

    /// <summary>`call Component.Method args`: what a button wired to that method does.</summary>
    public static object Call(string target, params string[] args)
    {
        EngineLoop.RunStarts();
        int dot = target.LastIndexOf('.');
        Type type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot)) ?? typeof(Component).Assembly.GetTypes().FirstOrDefault(t => t.Name == target.Substring(0, dot) && t.IsSubclassOf(typeof(Component))) ?? throw new ArgumentException("no component " + target.Substring(0, dot));
        // An active one first, as a visible button would reach; else one on a hidden view.
        Component component = (Component)UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault()
            ?? Resources.FindObjectsOfTypeAll<Component>().FirstOrDefault(type.IsInstanceOfType) ?? throw new ArgumentException("no " + type.Name);
        // Public methods only, as a button wired in the editor reaches.
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
            ?? throw new ArgumentException("no public method " + target + " taking " + args.Length + " argument(s)");
        object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        return method.Invoke(component, values);
    }

    static object Convert(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>`tap popup n`: the n-th button (from 0) of the visible pop-up with that name.</summary>
    public static void Tap(string popupName, int n)
    {
        // A touch reaches scripts after their Start, as in Unity's frame.
        EngineLoop.RunStarts();
        UIPopup popup = UIPopup.VisiblePopups.LastOrDefault(p => p.PopupName == popupName) ?? throw new ArgumentException("no visible pop-up " + popupName);
        if (!popup.ClickButton(n))
            throw new ArgumentException("no button " + n + " on " + popupName + " (its buttons: " + string.Join(", ", popup.GetButtons().Select(b => b.name)) + ")");
    }

    /// <summary>`press name`: presses the active, visible button (UIButton or Button) whose object has that name.</summary>
    public static void Press(string name)
    {
        EngineLoop.RunStarts();
        GameObject target = UnityEngine.Object.FindObjectsOfType<Component>()
            .Where(c => c is UIButton u && u.enabled || c is UnityEngine.UI.Button b && b.IsInteractable())
            .Select(c => c.gameObject).FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no visible button " + name);
        UIButton uiButton = target.GetComponent<UIButton>();
        if (uiButton != null) uiButton.Press();
        UnityEngine.UI.Button button = target.GetComponent<UnityEngine.UI.Button>();
        if (button != null) button.Press();
    }

    /// <summary>`type text`: types the text into the input field of the newest visible pop-up that has one.</summary>
    public static void Type(string text)
    {
        TMP_InputField field = UIPopup.VisiblePopups.Select(p => p.GetComponentInChildren<TMP_InputField>()).LastOrDefault(f => f != null) ?? throw new ArgumentException("no visible pop-up with an input field");
        field.text = text;
    }

    /// <summary>`drag merge/0 fire/4`: drags the tower in the first slot onto the second slot (or `trash`).</summary>
    public static void Drag(string from, string to)
    {
        EngineLoop.RunStarts();
        Transform source = Slot(from);
        if (source.childCount == 0) throw new ArgumentException("no tower in " + from);
        GameObject tower = source.GetChild(0).gameObject;
        GameObject target = to == "trash" ? GameCanvasUIManager.Instance.trashGameObject : Slot(to).gameObject;
        var data = new PointerEventData(EventSystem.current) { pointerDrag = tower, position = target.transform.position };
        ExecuteEvents.Execute(tower, data, ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(tower, data, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(target, data, ExecuteEvents.dropHandler);
        ExecuteEvents.Execute(tower, data, ExecuteEvents.endDragHandler);
    }

    static Transform Slot(string name)
    {
        string[] parts = name.Split('/');
        Transform area = parts[0] == "merge" ? GameCanvasUIManager.Instance.mergeArea : parts[0] == "fire" ? GameCanvasUIManager.Instance.fireArea : throw new ArgumentException("slots are merge/N or fire/N");
        return area.GetChild(int.Parse(parts[1]));
    }

    /// <summary>`screen`: what the renderer would show: active texts, visible views and pop-ups.</summary>
    public static string Screen()
    {
        var lines = new System.Collections.Generic.List<string>();
        lines.Add("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        lines.Add("views: " + string.Join(", ", UIView.VisibleViews.Select(v => v.ViewCategory + "/" + v.ViewName)));
        lines.Add("pop-ups: " + string.Join(", ", UIPopup.VisiblePopups.Select(p => p.PopupName)));
        // The board: the tower in each slot (FireSlot3 is fire/3), its race, type and merge level.
        foreach (UITower tower in UnityEngine.Object.FindObjectsOfType<UITower>())
        {
            Transform slot = tower.transform.parent;
            if (slot != null && (slot.parent == GameCanvasUIManager.Instance.mergeArea || slot.parent == GameCanvasUIManager.Instance.fireArea))
                lines.Add("  " + slot.name + ": " + tower.towerRace + " " + tower.towerName + " merge level " + tower.MergeLevel);
        }
        foreach (TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            if (!string.IsNullOrEmpty(t.text)) lines.Add("  " + t.name + ": " + t.text);
        foreach (UnityEngine.UI.Text t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
            if (!string.IsNullOrEmpty(t.text)) lines.Add("  " + t.name + ": " + t.text);
        return string.Join(Environment.NewLine, lines);
    }
}
