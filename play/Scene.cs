// The engine's part: builds the scene's objects in code, fills the serialized fields as the
// scene loader does, runs Start, Update and the coroutines once a frame, and prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game's scripts without the engine: one GameObject per script type, serialized fields
/// filled by reflection, Start once, then Update and coroutines on each Frame call.
/// </summary>
public class Scene
{
    /// <summary>GUIScript fields and the field of the panel each sits in ("x[]" = the same index).</summary>
    static readonly Dictionary<string, string> guiParent = new Dictionary<string, string>
    {
        ["titleChoice"] = "titleGUI",
        ["optionChoice"] = "optionGUI", ["bgmseVolume"] = "optionGUI", ["bgmseTestText"] = "optionGUI",
        ["configButtonGUI"] = "configGUI", ["configChoiceGUI"] = "configGUI", ["configTextGUI"] = "configGUI",
        ["fieldText"] = "fieldType", ["moneyText"] = "moneyObject", ["statusText"] = "statusOject[]",
        ["actName"] = "actObject", ["actText"] = "actName[]", ["actChoice"] = "actObject",
        ["actUpOject"] = "actObject", ["actDownOject"] = "actObject",
        ["itemName"] = "itemOject[]", ["itemChoice"] = "itemOject[]", ["itemUpOject"] = "itemOject[]",
        ["itemDownOject"] = "itemOject[]", ["itemUI0"] = "itemOject[0]", ["itemUI1"] = "itemOject[1]",
        ["smallText"] = "smallObject", ["descriptionText"] = "descriptionObject",
        ["bigText"] = "bigObject", ["bigNameText"] = "bigNameObject",
        ["statusNo"] = "bigStatusObject", ["ecipeList"] = "bigStatusObject", ["skillList"] = "bigStatusObject",
        ["skillImage"] = "skillList[]", ["secondName"] = "bigStatusObject", ["mainName"] = "bigStatusObject",
        ["jobName"] = "bigStatusObject", ["statusChoice"] = "bigStatusObject",
        ["baAlCh"] = "bacList", ["baAlChApp"] = "bacList", ["bacCursor"] = "bacList",
    };

    /// <summary>
    /// Scripts in creation order; Start and Update are called in this order, and Get returns the
    /// first script of a type.
    /// </summary>
    public readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
    public MainSystemScript mss;
    public MainGameScript mgs;
    public int frame;

    /// <summary>
    /// Clears the static engine state (root objects, running coroutines, played sounds) so a new
    /// Scene does not see objects from an earlier one. Every script is created before any Fill,
    /// because Fill points MonoBehaviour fields at scripts from this list.
    /// </summary>
    public Scene(string dataPath)
    {
        Application.dataPath = dataPath;
        GameObject.roots.Clear();
        MonoBehaviour.StopAllRunning();
        AudioSource.played.Clear();
        foreach (var t in new[] { typeof(MainSystemScript), typeof(MainGameScript), typeof(GUIScript), typeof(SpriteScript),
            typeof(StatusScript), typeof(InputScript), typeof(BGMSEScript), typeof(MapScript), typeof(EventScript),
            typeof(BattleModeScript), typeof(FieldModeScript), typeof(ShopScript) })
        {
            var go = new GameObject(t.Name, t);
            scripts.Add((MonoBehaviour)go.GetComponent(t));
        }
        mss = Get<MainSystemScript>();
        mgs = Get<MainGameScript>();
        foreach (var s in scripts)
        {
            Fill(s, s.GetType(), 0);
        }
        //as the scene holds them: the title track on the first music source, the fade image clear,
        //the sound test's text and marker as leaving Options puts them back
        mss.bgmSuc[0].clip = mss.bgmses.bgmList[0];
        mss.guis.blackOut.color = new Color(0, 0, 0, 0);
        mss.guis.bgmseTestText.text = "00　 00";
        mss.guis.bgmseVolume[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-113, 50);
    }

    /// <summary>
    /// First throws InvalidOperationException when no script of type T exists.
    /// </summary>
    public T Get<T>() => scripts.OfType<T>().First();

    /// <summary>Serialized fields: public, or private with [SerializeField].</summary>
    static IEnumerable<FieldInfo> Serialized(Type t)
    {
        // Walks from the script's own type up through its base types and stops before
        // MonoBehaviour, so the engine's own fields are never filled; DeclaredOnly yields each
        // field once.
        for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    yield return f;
    }

    /// <summary>
    /// Only [Serializable] types from the game's own assembly count as nested data to fill;
    /// primitives, enums and string are excluded.
    /// </summary>
    static bool IsData(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && t != typeof(string) && t.Assembly == typeof(MainGameScript).Assembly;

    /// <summary>
    /// The first matching branch decides how a field is filled, so branch order matters. Nested
    /// data is entered at most two levels below the script (depth 0 → 1 → 2).
    /// </summary>
    void Fill(object owner, Type type, int depth)
    {
        var gui = new Dictionary<string, object>();
        foreach (var f in Serialized(type))
        {
            Type ft = f.FieldType, et = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType() : null;
            object v = f.GetValue(owner);
            if (typeof(MonoBehaviour).IsAssignableFrom(ft))
            {
                // Throws if no created script fits the field type.
                f.SetValue(owner, scripts.First(ft.IsInstanceOfType));
            }
            else if (ft == typeof(Sprite) || ft == typeof(AudioClip))
            {
                // Sprites and clips are named after their field, so Screen prints the field name
                // as the sprite or music name.
                f.SetValue(owner, Activator.CreateInstance(ft, f.Name));
            }
            else if ((et == typeof(Sprite) || et == typeof(AudioClip)) && v is Array clips)
            {
                // Only an existing array is filled, element by element; a null array fails the
                // pattern and is left null.
                for (int i = 0; i < clips.Length; i++) clips.SetValue(Activator.CreateInstance(et, $"{f.Name}[{i}]"), i);
            }
            else if (ft == typeof(string) && v == null)
            {
                f.SetValue(owner, "");
            }
            else if (owner is MonoBehaviour && (typeof(Component).IsAssignableFrom(ft) || et != null && typeof(Component).IsAssignableFrom(et)))
            {
                // Scene objects are made only for fields of scripts, not of nested data; they are
                // recorded by field name so the GUIScript parenting below can find them.
                gui[f.Name] = Objects(owner, f, v as Array);
            }
            else if (depth < 2 && IsData(ft) && !ft.IsValueType)
            {
                // A null data object is created before it is filled; value-type data does not take
                // this branch.
                if (v == null) f.SetValue(owner, v = Activator.CreateInstance(ft));
                Fill(v, ft, depth + 1);
            }
            else if (depth < 2 && et != null && IsData(et) && v is Array items)
            {
                // Elements are read, filled and written back, so struct elements, which GetValue
                // returns as boxed copies, keep their filled values.
                for (int i = 0; i < items.Length; i++)
                {
                    object item = items.GetValue(i) ?? Activator.CreateInstance(et);
                    Fill(item, et, depth + 1);
                    items.SetValue(item, i);
                }
            }
            else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && v == null)
            {
                // Only a null List is replaced with an empty one; an existing list is kept.
                f.SetValue(owner, Activator.CreateInstance(ft));
            }
        }
        // Parenting waits until every field has its objects, so field order does not matter. Each
        // parent named in guiParent must be a Component field of GUIScript, or the gui lookup
        // throws.
        if (owner is GUIScript)
        {
            foreach (var kv in gui)
            {
                if (!guiParent.TryGetValue(kv.Key, out var p)) continue;
                string pName = p.Split('[')[0];
                for (int i = 0; i < ((Component[])kv.Value).Length; i++)
                {
                    var parents = (Component[])gui[pName];
                    // "statusOject[]" puts child i under parent i; "itemOject[1]" reads the single
                    // digit before ']' and uses parents[1]; a plain name uses parents[0].
                    var parent = p.EndsWith("[]") ? parents[i] : p.EndsWith("]") ? parents[p[p.Length - 2] - '0'] : parents[0];
                    var child = ((Component[])kv.Value)[i].transform;
                    child.SetParent(parent.transform);
                }
            }
        }
    }

    /// <summary>The scene objects a field of a script points at.</summary>
    Component[] Objects(object owner, FieldInfo f, Array slots)
    {
        Type et = slots != null ? f.FieldType.GetElementType() : f.FieldType;
        int n = slots?.Length ?? 1;
        var made = new Component[n];
        for (int i = 0; i < n; i++)
        {
            string name = slots != null ? $"{f.Name}[{i}]" : f.Name;
            GameObject go;
            if (owner is GUIScript)
            {
                go = new GameObject(name, typeof(RectTransform), et == typeof(TextMeshProUGUI) ? et : typeof(Image));
                // These two start inactive and draw nothing until the game turns them on.
                if (f.Name == "itemTemplate" || f.Name == "mainGameCanvas") go.SetActive(false);
                if (f.Name == "itemUI0" || f.Name == "itemUI1")
                    new GameObject("Text (TMP)", typeof(RectTransform), typeof(TextMeshProUGUI)).transform.SetParent(go.transform);
            }
            else if (et == typeof(AudioSource))
            {
                go = new GameObject(name, typeof(AudioSource));
            }
            else
            {
                go = new GameObject(name, typeof(SpriteRenderer));
                // The prefab is taken out of the roots so Screen never draws it; clones made from
                // it still appear.
                if (f.Name == "spritePrefab") GameObject.roots.Remove(go);
                if (f.Name == "mainCursor") { go.GetComponent<SpriteRenderer>().sprite = new Sprite("cursor"); go.SetActive(false); }
            }
            // Transform and RectTransform fields get the object's transform; other fields get the
            // component of their element type.
            made[i] = et == typeof(Transform) || et == typeof(RectTransform) ? go.transform : go.GetComponent(et);
        }
        // Array fields keep their own array, so the script's array length decides how many objects
        // are made.
        if (slots != null) Array.Copy(made, slots, n);
        else f.SetValue(owner, made[0]);
        return made;
    }

    /// <summary>
    /// Finds a parameterless instance method by name, public or not; a type without it is skipped.
    /// Exceptions from the called method arrive wrapped in TargetInvocationException.
    /// </summary>
    static void Call(object o, string method) =>
        o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(o, null);

    /// <summary>
    /// Every script's Start runs, in list order, before the first Frame.
    /// </summary>
    public void Start()
    {
        foreach (var s in scripts) Call(s, "Start");
    }

    /// <summary>One frame with these keys held.</summary>
    public void Frame(params KeyCode[] keys)
    {
        // Keys are set before any Update so every script sees the same input this frame.
        Input.SetKeys(keys);
        try
        {
            foreach (var s in scripts) Call(s, "Update");
        }
        catch (TargetInvocationException e)
        {
            // Rethrows the script's own exception with its stack trace, instead of the reflection
            // wrapper.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        // Coroutines advance after all Update calls, then the frame count goes up.
        MonoBehaviour.RunCoroutines();
        frame++;
    }

    /// <summary>Presses the keys for one frame and releases them for one.</summary>
    public void Press(params KeyCode[] keys)
    {
        Frame(keys);
        Frame();
    }

    public void Wait(int frames)
    {
        // Each frame has no keys held; zero or a negative count runs nothing.
        for (int i = 0; i < frames; i++) Frame();
    }

    /// <summary>What the screen holds, as text.</summary>
    public string Screen()
    {
        var sb = new StringBuilder();
        foreach (var go in GameObject.roots) Draw(go, sb);
        sb.AppendLine("camera " + (Vector2)mss.mCamera.position);
        foreach (var a in new[] { mss.bgmSuc[0], mss.bgmSuc[1] })
            if (a.isPlaying && a.volume >= 0.0005f) sb.AppendLine($"music {a.clip.name} {a.volume:0.###}");
        if (AudioSource.played.Count > 0) sb.AppendLine("sound " + string.Join(" ", AudioSource.played.Select(c => c.name)));
        // Clearing the list makes each sound appear in only one Screen.
        AudioSource.played.Clear();
        return sb.ToString();
    }

    static void Draw(GameObject go, StringBuilder sb)
    {
        // An inactive object hides its whole subtree.
        if (!go.activeInHierarchy) return;
        // UI objects report anchoredPosition; other objects report world position.
        var pos = go.transform is RectTransform rt ? rt.anchoredPosition : (Vector2)go.transform.position;
        foreach (var c in go.Components)
        {
            if (c is TextMeshProUGUI t && t.text != "") sb.AppendLine($"{go.name}: {t.text.Replace("\n", " / ")}");
            // The Replace removes the double space left when the Image has no sprite.
            if (c is Image im && im.color.a > 0) sb.AppendLine($"{go.name} {im.sprite?.name} {pos}".Replace("  ", " "));
            if (c is SpriteRenderer sr && sr.sprite != null && sr.color.a > 0) sb.AppendLine($"{go.name} {sr.sprite.name} {pos}");
        }
        // Children are drawn after their parent's own lines, in child order.
        for (int i = 0; i < go.transform.childCount; i++) Draw(go.transform.GetChild(i).gameObject, sb);
    }
}
