/*
 * Edits a list of bulletin records through Unity's immediate-mode GUI and stores them in the
 * resources folder. A row of command buttons sends its name through Apply to the method of the
 * same name via SendMessage. Each command changes m_bulletinList, then rebuilds CKBulletinNode
 * wrappers and hands them to the menu's list. OnGUI draws only the callback on top of a stack: the
 * root toolbar is pushed in Start, and edit pushes a field editor that Save or Back pop again. The
 * save command writes the list as protobuf and writes a CSV of the id/reward pairs; load reads the
 * protobuf back.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeTitans.JSon;
using ProtoBuf;

#region Center Service Serialized Structure
/// <summary>
/// Each field carries both a JSON member attribute and a protobuf tag; the tags 1–12 identify
/// fields in files already saved, so changing a number stops those files from reading back into the
/// same field.
/// </summary>
[CodeTitans.JSon.JSonSerializable]
[ProtoBuf.ProtoContract]
[Serializable]
public class CKBulletin {
    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(1)]
    public int id;

    /// <summary>
    /// Begin and end times are stored as ints and converted by ServerTime; code that works with
    /// DateTime values should use BeginDate and EndDate instead of these fields.
    /// </summary>
    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(2)]
    public int beginDate;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(3)]
    public int endDate;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(4)]
    public string icon;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(5)]
    public string picture;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(6)]
    public string title;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(7)]
    public string headline;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(8)]
    public float headSize;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(9)]
    public string content;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(10)]
    public float contentSize;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(11)]
    public int rewardID;

    [CodeTitans.JSon.JSonMember]
    [ProtoBuf.ProtoMember(12)]
    public string menuName;

    public DateTime BeginDate {
        get {
            return ServerTime.CPPTime2DateTime(this.beginDate);
        }
        set {
            this.beginDate = ServerTime.DateTime2CPPTime(value);
        }
    }

    public DateTime EndDate {
        get {
            return ServerTime.CPPTime2DateTime(this.endDate);
        }
        set {
            this.endDate = ServerTime.DateTime2CPPTime(value);
        }
    }

    /// <summary>
    /// Starts from midnight of the given day, so the time of day is dropped. For a beginDate at
    /// 09:30, the bulletin begins at 14:00 that day and ends at 14:00 seven days later. Its id is
    /// that midnight plus a random 0–86399 seconds, passed through DateTime2CPPTime.
    /// </summary>
    public static CKBulletin Create(DateTime beginDate, List<CKBulletin> existingList) {
        var morningTime = beginDate - beginDate.TimeOfDay;
        var newBulletin = new CKBulletin {
            id = ServerTime.DateTime2CPPTime(morningTime.AddSeconds(CKBulletin.Ran.Next(24 * 3600))),
            BeginDate = morningTime.AddHours(14.0),
            EndDate = morningTime.AddDays(7.0).AddHours(14.0),
            icon = string.Empty,
            picture = string.Empty,
            title = "title",
            headline = "headline",
            headSize = 20f,
            content = "content",
            contentSize = 20f,
            menuName = "None"
        };

        // Draws new ids while one collides with an existing bulletin, up to 100 times; after the
        // hundredth draw the id is kept as it is.
        if (existingList != null) {
            for (int i = 0; i < 100 && existingList.Exists(x => x.id == newBulletin.id); ++i)
                newBulletin.id = ServerTime.DateTime2CPPTime(morningTime.AddSeconds(CKBulletin.Ran.Next(24 * 3600)));
        }

        return newBulletin;
    }

    /// <summary>
    /// Creates one generator on first use, and every Create call reuses it, so repeated calls draw
    /// successive values from it.
    /// </summary>
    private static System.Random Ran {
        get {
            if (CKBulletin.s_ran == null)
                CKBulletin.s_ran = new System.Random();
            return CKBulletin.s_ran;
        }
    }
    private static System.Random s_ran;

    /// <summary>
    /// Copies every serialized field. edit uses it to snapshot a bulletin, and Back uses it to
    /// restore that snapshot into the same object the list holds.
    /// </summary>
    public void CopyFrom(CKBulletin other) {
        this.id = other.id;
        this.beginDate = other.beginDate;
        this.endDate = other.endDate;
        this.icon = other.icon;
        this.picture = other.picture;
        this.title = other.title;
        this.headline = other.headline;
        this.headSize = other.headSize;
        this.content = other.content;
        this.contentSize = other.contentSize;
        this.rewardID = other.rewardID;
        this.menuName = other.menuName;
    }
}
#endregion

public class CKBulletinEditor : MonoBehaviour {
    /// <summary>
    /// One CSV row written by save; only bulletins whose rewardID is above zero produce a row.
    /// </summary>
    public class IDRewardPair {
        public int id;
        public int rewardId;
    }

    /// <summary>
    /// Hours east of UTC; Start turns 8 into an offset of -8 × 3600 = -28800 seconds for
    /// ServerTime.
    /// </summary>
    public const float SERVER_TIME_ZONE = 8f;
    /// <summary>
    /// Joined after CKResMgr.BUNDLE_LOCAL_PATH_ROOT to form the save and load paths for both the
    /// protobuf file and the CSV.
    /// </summary>
    public const string RES_PATH = "../WWWLoad/BulletinRes/";
    public const string DATA_NAME = "bulletins";
    public const string DATA_FORMAT = ".bytes";
    public const string CSV_NAME = "billboard.csv";

    /// <summary>
    /// Set to true in Awake and never reset here, so it stays true once this component has woken.
    /// </summary>
    public static bool InEditor { get; private set; }

    public UIMenuBulletin m_menuCtrl;

    private string m_code = string.Empty;
    /// <summary>
    /// Button labels, which are also command names: Apply lowercases the first word and sends it as
    /// a message, so each entry must match a method name in the Command Utils region.
    /// </summary>
    private static string[] s_commands = new string[] {
        "add", "edit", "delete",
        "upward", "downward",
        "load", "save"
    };

    /// <summary>
    /// Draw callbacks for OnGUI, which calls only the top one. Peek throws on an empty stack, so
    /// the root pushed in Start must stay at the bottom.
    /// </summary>
    private Stack<Action<GUILayoutOption[]>> m_onGUIStack = new Stack<Action<GUILayoutOption[]>>();
    /// <summary>
    /// Expanded or collapsed state of the popup fields, keyed by field kind plus label. Two fields
    /// of the same kind with the same label therefore share one state.
    /// </summary>
    private Dictionary<string, bool> m_editorStateDict = new Dictionary<string, bool>();

    #region Realtime Data
    /// <summary>
    /// Order here is display order. Nodes hold references to these same objects, so editor changes
    /// made through a node's m_info change the list entries directly.
    /// </summary>
    public List<CKBulletin> m_bulletinList = new List<CKBulletin>();

    // Editing
    private CKBulletin m_bulletinBeforeEdit = new CKBulletin();
    #endregion

    void Awake() {
        CKBulletinEditor.InEditor = true;
    }

    /// <summary>
    /// Pushing the root editor here gives OnGUI a callback to Peek at.
    /// </summary>
    void Start() {
        CKResMgr.ChangeBundleLocalPath(Application.dataPath + "/");
        ServerTime.SetTimeOffset(Mathf.FloorToInt(-CKBulletinEditor.SERVER_TIME_ZONE * 3600f));

        m_onGUIStack.Push(this.GUI_RootEditor);
    }

    /// <summary>
    /// Splits on single spaces, so "Edit 3" calls edit with ["edit", "3"]; the command word stays
    /// in the array. A name with no matching method is ignored because of DontRequireReceiver.
    /// </summary>
    public void Apply(string code) {
        var contents = code.Split(new char[] { ' ' });
        contents[0] = contents[0].ToLower();
        this.gameObject.SendMessage(contents[0], contents, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Button height is one twentieth of the screen height using integer division, e.g. 1080 / 20 =
    /// 54. Delegates compare by target and method, so comparing with a fresh GUI_RootEditor group
    /// works; a box background is drawn only under non-root editors.
    /// </summary>
    void OnGUI() {
        var options = new GUILayoutOption[] { GUILayout.Height(Screen.height / 20) };
        var curEditor = m_onGUIStack.Peek();
        GUI.BeginGroup(
            new Rect(0f, 0f, Screen.width, Screen.height),
            GUI.skin.GetStyle(curEditor != null && curEditor != this.GUI_RootEditor ? "box" : string.Empty)
        );

        if (curEditor != null)
            curEditor(options);

        GUI.EndGroup();
    }

    /// <summary>
    /// The chosen command runs only after EndHorizontal, so the layout group is closed before the
    /// command pushes or changes anything.
    /// </summary>
    void GUI_RootEditor(GUILayoutOption[] options) {
        var apply = false;

        GUILayout.BeginHorizontal();
        for (int i = 0; i < CKBulletinEditor.s_commands.Length; ++i) {
            if (GUILayout.Button(CKBulletinEditor.s_commands[i], options)) {
                apply = true;
                m_code = CKBulletinEditor.s_commands[i];
            }
        }
        GUILayout.EndHorizontal();

        if (apply)
            this.Apply(m_code);
    }

    /// <summary>
    /// Finds the selected node again on every GUI call. Save keeps the edits, which are already
    /// written into the shared bulletin. Back copies the snapshot back first. Both unblock menu
    /// input, pop this editor and refresh the menu.
    /// </summary>
    void GUI_BulletinEditor(GUILayoutOption[] options) {
        var curNode = m_menuCtrl.m_list.m_nodes.Find(x => x.m_isSelected);

        GUILayout.BeginHorizontal();
        if(GUILayout.Button("Save", options)) {
            m_menuCtrl.SetBlockInput(false);
            m_onGUIStack.Pop();
            m_menuCtrl.UpdateMenu();
            return;
        }
        if (GUILayout.Button("Back", options)) {
            if (curNode != null)
                curNode.m_info.CopyFrom(m_bulletinBeforeEdit);
            m_menuCtrl.SetBlockInput(false);
            m_onGUIStack.Pop();
            m_menuCtrl.UpdateMenu();
            return;
        }
        GUILayout.EndHorizontal();

        // Keeps the menu from taking input while fields are being edited; Save and Back lift the
        // block.
        m_menuCtrl.SetBlockInput(true);

        // With nothing selected, only the Save and Back buttons are shown.
        if (curNode == null)
            return;

        // Dates and picture paths are written back every call without refreshing the menu; the
        // picture field's Refresh button triggers the update.
        curNode.m_info.BeginDate = this.DateField("Begin Date", curNode.m_info.BeginDate);
        curNode.m_info.EndDate = this.DateField("End Date", curNode.m_info.EndDate);

        curNode.m_info.icon = this.PictureField("Icon Path", curNode.m_info.icon);

        // Text and sizes refresh the menu only when the value actually changed, so it is not
        // rebuilt on every GUI event.
        string t = this.TextField("Title", curNode.m_info.title);
        if (t != curNode.m_info.title) {
            curNode.m_info.title = t;
            m_menuCtrl.UpdateMenu();
        }

        curNode.m_info.picture = this.PictureField("Picture Path", curNode.m_info.picture);

        string h = this.TextField("Headline", curNode.m_info.headline);
        if (h != curNode.m_info.headline) {
            curNode.m_info.headline = h;
            m_menuCtrl.UpdateMenu();
        }

        // Both font sizes are limited to 16–32 by their sliders.
        var s = this.HorizontalSlider("Headline Size", curNode.m_info.headSize, 16f, 32f);
        if (s != curNode.m_info.headSize) {
            curNode.m_info.headSize = s;
            m_menuCtrl.UpdateMenu();
        }

        var c = GUILayout.TextArea(curNode.m_info.content, new GUILayoutOption[] { GUILayout.Width(500f), GUILayout.Height(100f) });
        if (c != curNode.m_info.content) {
            curNode.m_info.content = c;
            m_menuCtrl.UpdateMenu();
        }

        var cs = this.HorizontalSlider("Content Size", curNode.m_info.contentSize, 16f, 32f);
        if (cs != curNode.m_info.contentSize) {
            curNode.m_info.contentSize = cs;
            m_menuCtrl.UpdateMenu();
        }

        // Popup index 0 is "None", and index i maps to bulletinRewards[i - 1]. For example,
        // rewardID matching the third reward gives FindIndex 2 and popup index 3. A rewardID with
        // no match gives -1 + 1 = 0, shown as "None", and choosing "None" stores 0.
        var opts = new List<string>();
        opts.Add("None");
        for (int i = 0; i < StaticConfigure.ins.bulletinRewards.Length; ++i) {
            opts.Add(StaticConfigure.ins.bulletinRewards[i].titleID);
        }
        var ri = StaticConfigure.ins.bulletinRewards.FindIndex(x => x.id == curNode.m_info.rewardID) + 1;
        var roi = this.StringPopupField("Reward", ri, opts.ToArray());
        if (ri != roi) {
            curNode.m_info.rewardID = roi == 0 ? 0 : StaticConfigure.ins.bulletinRewards[roi - 1/* due to that first is none*/].id;
            m_menuCtrl.UpdateMenu();
        }

        // The menu name is stored as the enum member's name, not as its number.
        string sel = this.EnumStringField("Menu Name", curNode.m_info.menuName, typeof(MenuBulletin.E_MenuName));
        if (sel != curNode.m_info.menuName) {
            curNode.m_info.menuName = sel;
            m_menuCtrl.UpdateMenu();
        }
    }

    string TextField(string label, string text) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        text = GUILayout.TextField(text);
        GUILayout.EndHorizontal();

        return text;
    }

    string PictureField(string label, string picture) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        picture = GUILayout.TextField(picture);

        if(GUILayout.Button("Refresh")) {
            m_menuCtrl.UpdateMenu();
        }
        GUILayout.EndHorizontal();

        return picture;
    }

    /// <summary>
    /// Shows the current value next to the slider with two decimals.
    /// </summary>
    float HorizontalSlider(string label, float value, float leftValue, float rightValue) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);

        value = GUILayout.HorizontalSlider(value, leftValue, rightValue);

        GUILayout.Label(value.ToString("0.00"));

        GUILayout.EndHorizontal();

        return value;
    }

    /// <summary>
    /// A stored name not found in the enum is shown on the button as is, but the first enum name is
    /// returned, so the caller replaces it on the first draw. The button toggles the shared
    /// expanded flag, which takes effect on the next GUI call because the local copy was read
    /// before the click. Returning through Enum.Parse(...).ToString() yields the enum's own
    /// spelling of the name.
    /// </summary>
    string EnumStringField(string label, string selected, System.Type enumType) {
        var names = System.Enum.GetNames(enumType);
        var index = names.IndexOf(selected);
        if (index == -1)
            index = 0;

        GUILayout.BeginHorizontal();
        GUILayout.Label(label);

        bool expanded;
        if (!m_editorStateDict.TryGetValue("EnumStringField_" + label, out expanded))
            expanded = false;

        GUILayout.BeginVertical();
        if (GUILayout.Button(selected))
            m_editorStateDict["EnumStringField_" + label] = !expanded;

        if (expanded)
            index = GUILayout.SelectionGrid(index, names, 3);
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        return (System.Enum.Parse(enumType, names[index]) as object).ToString();
    }

    /// <summary>
    /// Works like EnumStringField, but on a plain index: an out-of-range index falls back to 0 and
    /// is returned as 0.
    /// </summary>
    int StringPopupField(string label, int selected, string[] names) {
        var index = selected;
        if (index < 0 || index >= names.Length)
            index = 0;

        GUILayout.BeginHorizontal();
        GUILayout.Label(label);

        bool expanded;
        if (!m_editorStateDict.TryGetValue("StringPopupField_" + label, out expanded))
            expanded = false;

        GUILayout.BeginVertical();
        if (GUILayout.Button(names[index]))
            m_editorStateDict["StringPopupField_" + label] = !expanded;

        if (expanded)
            index = GUILayout.SelectionGrid(index, names, 3);
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();

        return index;
    }

    /// <summary>
    /// Draws the label, the number and small +1/-1 buttons that report the step through onAdd. It
    /// opens no horizontal group of its own, so the caller's group sets the row.
    /// </summary>
    void IntWithPin(string label, int number, Action<int> onAdd) {
        GUILayout.Label(label);
        GUILayout.Label(number.ToString());
        GUILayout.BeginVertical();
        if(GUILayout.Button("+", new GUILayoutOption[] {GUILayout.Width(16f), GUILayout.Height(12f)})) {
            onAdd(1);
        }
        if (GUILayout.Button("-", new GUILayoutOption[] {GUILayout.Width(16f), GUILayout.Height(12f)})) {
            onAdd(-1);
        }
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Each unit's buttons step dtIn by one unit; only one button can be clicked per event, so
    /// dtOut reflects that single step. The step uses DateTime rules, so days, hours and minutes
    /// carry into the next unit, and adding a month to a 31st lands on the last day of a shorter
    /// month.
    /// </summary>
    DateTime DateField(string label, DateTime dtIn) {
        var dtOut = dtIn;

        GUILayout.BeginHorizontal();
        GUILayout.Label(label);

        this.IntWithPin(string.Empty, dtIn.Year, (val) => { dtOut = dtIn.AddYears(val); });
        this.IntWithPin("/", dtIn.Month, (val) => { dtOut = dtIn.AddMonths(val); });
        this.IntWithPin("/", dtIn.Day, (val) => { dtOut = dtIn.AddDays((double)val); });
        this.IntWithPin(" ", dtIn.Hour, (val) => { dtOut = dtIn.AddHours((double)val); });
        this.IntWithPin(":", dtIn.Minute, (val) => { dtOut = dtIn.AddMinutes((double)val); });
        this.IntWithPin(":", dtIn.Second, (val) => { dtOut = dtIn.AddSeconds((double)val); });

        GUILayout.EndHorizontal();

        return dtOut;
    }

    #region Command Utils
    /// <summary>
    /// The new bulletin goes to the top and becomes the selected node; nodes[0] always exists
    /// because the list now holds at least that bulletin.
    /// </summary>
    void add(string[] contents) {
        m_bulletinList.Insert(0, CKBulletin.Create(DateTime.Now, m_bulletinList));
        var nodes = new List<CKBulletinNode>(
            from x in m_bulletinList
            select new CKBulletinNode {
                m_id = x.id,
                m_info = x
            }
        );
        nodes[0].m_isSelected = true;

        m_menuCtrl.m_list.SetNodes(nodes.ToArray());
        m_menuCtrl.UpdateContentView();
    }

    /// <summary>
    /// Does nothing without a selection. Otherwise it snapshots the bulletin before pushing the
    /// field editor so Back can restore it.
    /// </summary>
    void edit(string[] contents) {
        var curNode = m_menuCtrl.m_list.m_nodes.Find(x => x.m_isSelected);
        if (curNode == null)
            return;

        m_bulletinBeforeEdit.CopyFrom(curNode.m_info);

        m_onGUIStack.Push(this.GUI_BulletinEditor);
    }

    /// <summary>
    /// Removes the first list entry whose id matches the selected node, then selects the new first
    /// entry if any are left.
    /// </summary>
    void delete(string[] contents) {
        var curNode = m_menuCtrl.m_list.m_nodes.Find(x => x.m_isSelected);
        if (curNode == null)
            return;

        var ci = m_bulletinList.FindIndex(x => x.id == curNode.m_id);
        if (ci == -1)
            return;
        m_bulletinList.RemoveAt(ci);

        var nodes = new List<CKBulletinNode>(
            from x in m_bulletinList
            select new CKBulletinNode {
                m_id = x.id,
                m_info = x
            }
        );

        if(nodes.Count > 0)
            nodes[0].m_isSelected = true;

        m_menuCtrl.m_list.SetNodes(nodes.ToArray());
        m_menuCtrl.UpdateContentView();
    }

    /// <summary>
    /// ci &lt; 1 covers both a bulletin that is not found (-1) and one already at the top (0).
    /// Selection stays on the moved bulletin by matching its id.
    /// </summary>
    void upward(string[] contents) {
        var curNode = m_menuCtrl.m_list.m_nodes.Find(x => x.m_isSelected);
        if (curNode == null)
            return;

        var ci = m_bulletinList.FindIndex(x => x.id == curNode.m_id);
        if (ci < 1)
            return;

        var tmp = m_bulletinList[ci];
        m_bulletinList[ci] = m_bulletinList[ci - 1];
        m_bulletinList[ci - 1] = tmp;

        var nodes = new List<CKBulletinNode>(
            from x in m_bulletinList
            select new CKBulletinNode {
                m_id = x.id,
                m_info = x,
                m_isSelected = x.id == curNode.m_id
            }
        );

        m_menuCtrl.m_list.SetNodes(nodes.ToArray());
        m_menuCtrl.UpdateContentView();
    }

    /// <summary>
    /// Stops when the bulletin is not found or is already last; otherwise it swaps with the next
    /// entry and keeps the selection by id.
    /// </summary>
    void downward(string[] contents) {
        var curNode = m_menuCtrl.m_list.m_nodes.Find(x => x.m_isSelected);
        if (curNode == null)
            return;

        var ci = m_bulletinList.FindIndex(x => x.id == curNode.m_id);
        if (ci == -1 || ci == m_bulletinList.Count - 1)
            return;

        var tmp = m_bulletinList[ci];
        m_bulletinList[ci] = m_bulletinList[ci + 1];
        m_bulletinList[ci + 1] = tmp;

        var nodes = new List<CKBulletinNode>(
            from x in m_bulletinList
            select new CKBulletinNode {
                m_id = x.id,
                m_info = x ,
                m_isSelected = x.id == curNode.m_id
            }
        );

        m_menuCtrl.m_list.SetNodes(nodes.ToArray());
        m_menuCtrl.UpdateContentView();
    }

    /// <summary>
    /// A null result keeps the current list. Any exception in the block is logged as a warning and
    /// does not propagate to the caller.
    /// </summary>
    void load(string[] contents) {
        try {
            var loadedList = SerializerExtension.LoadProtoBuff<List<CKBulletin>>(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + RES_PATH + DATA_NAME + DATA_FORMAT);
            if (loadedList != null)
                m_bulletinList = loadedList;

            var nodes = new List<CKBulletinNode>(
                from x in m_bulletinList
                select new CKBulletinNode {
                    m_id = x.id,
                    m_info = x
                }
            );
            if (nodes.Count > 0)
                nodes[0].m_isSelected = true;

            m_menuCtrl.m_list.SetNodes(nodes.ToArray());
            m_menuCtrl.UpdateContentView();
        }
        catch (System.Exception ex) {
            CKDebug.LogWarning(ex);
        }
    }

    /// <summary>
    /// Writes the whole list as protobuf, then writes only the bulletins with a reward to the CSV,
    /// comma-separated with "\n" line ends.
    /// </summary>
    void save(string[] contents) {
        SerializerExtension.SaveProtoBuff<List<CKBulletin>>(m_bulletinList, CKResMgr.BUNDLE_LOCAL_PATH_ROOT + RES_PATH + DATA_NAME + DATA_FORMAT);

        var data = new List<IDRewardPair>();
        foreach (var x in m_bulletinList) {
            if (x.rewardID > 0)
                data.Add(new IDRewardPair { id = x.id, rewardId = x.rewardID });
        }

        SerializerExtension.SaveCSV<IDRewardPair>(data.ToArray(), CKResMgr.BUNDLE_LOCAL_PATH_ROOT + RES_PATH + CSV_NAME, string.Empty, ",", "\n");

        CKDebug.LogWarning("Data has been saved to: " + CKResMgr.BUNDLE_LOCAL_PATH_ROOT + RES_PATH);
    }

    #endregion
}
