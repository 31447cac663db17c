// The start program: does the host's part for the engine stand-in: the frame loop, the player's input
// (one text command a line) and the screen, printed as text by `show`, since no renderer is rebuilt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    public const float FrameTime = 1f / 60f;
    public bool quit;

    public Host(int nWidth, int nHeight, string strDataPath)
    {
        Screen.SetResolution(nWidth, nHeight, false);
        Directory.CreateDirectory(strDataPath);
        Application.persistentDataPath = strDataPath;
        Scene.Build();
    }

    public void Frame()
    {
        Engine.Step(FrameTime);
    }

    /// <summary>
    /// Runs one command; returns what it prints (empty for most).
    /// </summary>
    public string Execute(string strLine)
    {
        string[] a = strLine.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return "";
        switch (a[0])
        {
            case "wait":
                int nFrames = (int)Math.Round(Num(a, 1) * 60f);
                for (int i = 0; i < nFrames; i++) Frame();
                return "";
            case "click":
            {
                int nIndex = 0;
                int nEnd = a.Length;
                if (a.Length > 2 && int.TryParse(a[a.Length - 1], out nIndex)) nEnd--;
                return Click(string.Join(" ", a, 1, Math.Max(0, nEnd - 1)), nIndex);
            }
            case "set":
                return Set(a.Length > 1 ? a[1] : "", Num(a, 2));
            case "tap":
                return Tap(Num(a, 1), Num(a, 2));
            case "key":
                if (a.Length < 2 || a[1] != "back") return "error: unknown key " + (a.Length > 1 ? a[1] : "");
                Engine.PressKey(KeyCode.Escape);
                Frame();
                return "";
            case "pause":
            case "resume":
                Engine.SetFocus(a[0] == "resume");
                Frame();
                return "";
            case "show":
                return Show();
            case "quit":
                quit = true;
                return "";
            default:
                return "error: unknown command " + a[0];
        }
    }

    static float Num(string[] a, int n)
    {
        return a.Length > n ? float.Parse(a[n], CultureInfo.InvariantCulture) : 0f;
    }

    #region Finding
    static MonoBehaviour FrontForm()
    {
        return FormManager.GetInstance().GetTopForm() as MonoBehaviour;
    }

    /// <summary>
    /// The front form's active objects in hierarchy order: it covers the forms under it.
    /// </summary>
    static List<GameObject> ActiveObjects()
    {
        List<GameObject> lst = new List<GameObject>();
        MonoBehaviour front = FrontForm();
        if (front != null) Collect(front.transform, lst);
        return lst;
    }

    static void Collect(Transform tr, List<GameObject> lst)
    {
        if (!tr.gameObject.activeSelf) return;
        lst.Add(tr.gameObject);
        for (int i = 0; i < tr.childCount; i++) Collect(tr.GetChild(i), lst);
    }

    /// <summary>
    /// A full-screen mask ("PostMask", the form's last child) blocks the form's controls while active.
    /// </summary>
    static bool Masked(GameObject go)
    {
        for (Transform tr = go.transform; tr != null; tr = tr.parent)
        {
            if (tr.GetComponent<IBaseForm>() == null) continue;
            Transform last = tr.childCount > 0 ? tr.GetChild(tr.childCount - 1) : null;
            return last != null && last.name == "PostMask" && last.gameObject.activeSelf && last != go.transform;
        }
        return false;
    }

    /// <summary>
    /// The name without the "(Clone)" that Instantiate adds.
    /// </summary>
    static string Name(GameObject go)
    {
        return go.name.Replace("(Clone)", "");
    }

    /// <summary>
    /// An object matches by name or by the text of a direct child Text (a level item's number).
    /// </summary>
    static bool Matches(GameObject go, string strName)
    {
        if (Name(go) == strName) return true;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Text txt = go.transform.GetChild(i).GetComponent<Text>();
            if (txt != null && txt.text == strName) return true;
        }
        return false;
    }
    #endregion

    #region Commands
    string Click(string strName, int nIndex)
    {
        int nFound = 0;
        foreach (GameObject go in ActiveObjects())
        {
            Selectable sel = Pressable(go);
            // An entry without a control of its own (an option's background art) is pressed through its child's.
            for (int i = 0; sel == null && i < go.transform.childCount; i++) sel = Pressable(go.transform.GetChild(i).gameObject);
            if (sel == null || !sel.interactable || !sel.gameObject.activeSelf || !OnScreen(go) || !Matches(go, strName)) continue;
            if (nFound++ < nIndex) continue;
            if (Masked(go)) return "error: " + strName + " is covered by the form's mask";
            Toggle toggle = sel as Toggle;
            if (toggle == null) ((Button)sel).onClick.Invoke();
            else toggle.isOn = toggle.group != null || !toggle.isOn;
            Frame();
            return "";
        }
        return "error: no active button or toggle " + strName + (nIndex > 0 ? " #" + nIndex : "");
    }

    static Selectable Pressable(GameObject go)
    {
        Selectable sel = go.GetComponent<Button>();
        return sel != null ? sel : go.GetComponent<Toggle>();
    }

    string Set(string strName, float fValue)
    {
        foreach (GameObject go in ActiveObjects())
        {
            if (Name(go) != strName) continue;
            Slider slider = go.GetComponent<Slider>();
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (slider != null) slider.value = fValue;
            else if (dropdown != null) dropdown.value = (int)fValue;
            else continue;
            Frame();
            return "";
        }
        return "error: no active slider or dropdown " + strName;
    }

    /// <summary>
    /// The touch goes to the scene's event system, which hands it on in the next frame.
    /// </summary>
    string Tap(float x, float y)
    {
        GameObject.Find("EventSystem").GetComponent<TouchInput>().m_lstTouch.Add(new Vector2(x, y));
        Frame();
        return "";
    }
    #endregion

    #region Show
    static Camera MainCamera()
    {
        return GameObject.Find("MainCamera").GetComponent<Camera>();
    }

    /// <summary>
    /// Whether any part of the object's rect lies on the screen.
    /// </summary>
    static bool OnScreen(GameObject go)
    {
        Vector3 p = MainCamera().WorldToScreenPoint(go.transform.position);
        Vector2 size = go.GetComponent<RectTransform>().sizeDelta;
        Vector3 scale = go.transform.lossyScale;
        float fHalfW = Math.Abs(size.x * scale.x) / 2f, fHalfH = Math.Abs(size.y * scale.y) / 2f;
        return p.x + fHalfW >= 0 && p.x - fHalfW <= Screen.width && p.y + fHalfH >= 0 && p.y - fHalfH <= Screen.height;
    }

    /// <summary>
    /// A sprite made without a name shows its texture's name.
    /// </summary>
    static string SpriteName(Sprite sprite)
    {
        if (sprite == null) return "-";
        return sprite.name != "" ? sprite.name : sprite.texture != null ? sprite.texture.name : "-";
    }

    static string F(float f)
    {
        return Math.Round(f, 2).ToString(CultureInfo.InvariantCulture);
    }

    static string Col(Color c)
    {
        return F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a);
    }

    string Show()
    {
        StringBuilder sb = new StringBuilder();
        List<string> forms = new List<string>();
        Transform fm = GameObject.Find("FormManager").transform;
        for (int i = 0; i < fm.childCount; i++)
        {
            IBaseForm form = fm.GetChild(i).GetComponent<IBaseForm>();
            if (form != null) forms.Add(form.GetType().Name);
        }
        sb.Append("forms ").Append(string.Join(" ", forms)).Append('\n');

        MonoBehaviour front = FrontForm();
        if (front != null) ShowObject(front.transform, 0, sb);

        foreach (GameBoard board in FindAll<GameBoard>())
        {
            Camera camera = MainCamera();
            foreach (MahjongTile tile in board.m_lstTiles)
            {
                SpriteRenderer sr = tile.GetComponent<SpriteRenderer>();
                Vector3 p = camera.WorldToScreenPoint(tile.transform.position);
                sb.Append("tile ").Append(SpriteName(sr.sprite)).Append(" at ")
                  .Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y)).Append(" color ").Append(Col(sr.color)).Append('\n');
            }
            if (board.boardData != null)
            {
                sb.Append("score ").Append(board.boardData.currentScore).Append(" combo ").Append(board.boardData.GetComboCount())
                  .Append(" stars ").Append(board.boardData.starCount).Append('\n');
            }
        }

        AudioData[] sounds = SoundManager.GetInstance().m_arrAudioData;
        for (int i = 0; i < sounds.Length; i++)
        {
            foreach (AudioSource source in sounds[i].GetSourceList())
            {
                if (source.isPlaying) sb.Append("sound ").Append((SoundIndex)i).Append(" volume ").Append(F(source.volume)).Append('\n');
            }
        }
        foreach (string strURL in Application.openedURLs) sb.Append("opened ").Append(strURL).Append('\n');
        return sb.ToString().TrimEnd('\n');
    }

    /// <summary>
    /// One line per active object: name, then what it shows. Off-screen objects print no line;
    /// tiles are listed apart.
    /// </summary>
    static void ShowObject(Transform tr, int nDepth, StringBuilder sb)
    {
        GameObject go = tr.gameObject;
        if (!go.activeSelf || go.GetComponent<MahjongTile>() != null) return;
        if (OnScreen(go))
        {
            sb.Append(' ', nDepth * 2).Append(Name(go));
            Text txt = go.GetComponent<Text>();
            if (txt != null && txt.text != "") sb.Append(" text \"").Append(txt.text.Replace("\n", "\\n")).Append('"');
            Image img = go.GetComponent<Image>();
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            Sprite sprite = img != null ? img.sprite : sr != null ? sr.sprite : null;
            if (sprite != null) sb.Append(" sprite ").Append(SpriteName(sprite));
            float fAlpha = txt != null ? txt.color.a : img != null ? img.color.a : sr != null ? sr.color.a : 1f;
            if (F(fAlpha) != "1") sb.Append(" alpha ").Append(F(fAlpha));
            if (img != null && F(img.fillAmount) != "1") sb.Append(" fill ").Append(F(img.fillAmount));
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? " on" : " off");
            Slider slider = go.GetComponent<Slider>();
            if (slider != null) sb.Append(" value ").Append(F(slider.value));
            Dropdown dropdown = go.GetComponent<Dropdown>();
            if (dropdown != null) sb.Append(" value ").Append(dropdown.value);
            Selectable sel = go.GetComponent<Selectable>();
            if (sel != null && !sel.interactable) sb.Append(" disabled");
            sb.Append('\n');
        }
        for (int i = 0; i < tr.childCount; i++) ShowObject(tr.GetChild(i), nDepth + 1, sb);
    }

    static List<T> FindAll<T>()
    {
        List<T> lst = new List<T>();
        foreach (GameObject root in Engine.rootObjects) lst.AddRange(root.GetComponentsInChildren<T>());
        return lst;
    }
    #endregion
}

/// <summary>
/// The scene's event system: each touch (down, then up) goes to the front form if it takes pointer
/// events, in the Update of the frame after the touch, once that frame's Start calls have run, as
/// Unity's event system does.
/// </summary>
public class TouchInput : EventSystem
{
    public List<Vector2> m_lstTouch = new List<Vector2>();

    void Update()
    {
        EventTrigger trigger = FormManager.GetInstance().GetTopForm() as EventTrigger;
        for (int i = 0; i < m_lstTouch.Count && trigger != null; i++)
        {
            PointerEventData data = new PointerEventData(this);
            data.position = m_lstTouch[i];
            trigger.OnPointerDown(data);
            trigger.OnPointerUp(data);
        }
        m_lstTouch.Clear();
    }
}
