/*
 * Keeps inspector-assigned references to the game's UI panels and hides them all in one pass.
 * Unity does not serialize multidimensional arrays, so bac, bacApp, their Image grids, itemUI and
 * itemText start with only null entries. BAC and StartItemList fill those grids from the flat
 * arrays baAlCh, baAlChApp, itemUI0 and itemUI1. Both must run before GUIReset or GUIDisplay,
 * which walk those grids and throw on a null entry. GUIDisplay hides everything through GUIReset.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using TMPro;

public class GUIScript : MonoBehaviour
{
    public class GetItem
    { 
        public Transform itemUI;
        public TextMeshProUGUI itemName;
        public int itemNo;
        public int itemMass;
    }

    [SerializeField] public MainSystemScript mss;

    [SerializeField] public Transform titleGUI;
    [SerializeField] public Transform titleChoice;

    [SerializeField] public Transform optionGUI;
    [SerializeField] public Transform optionChoice;
    [SerializeField] public Transform[] bgmseVolume = new Transform[3];
    [SerializeField] public TextMeshProUGUI bgmseTestText;

    [SerializeField] public Transform configGUI;
    [SerializeField] public Image configButtonGUI;
    [SerializeField] public Transform configChoiceGUI;
    [SerializeField] public TextMeshProUGUI[] configTextGUI = new TextMeshProUGUI[12];

    [SerializeField] public Transform itemTemplate;

    [SerializeField] public Transform mainGameCanvas;

    //フィールドタイプテキスト
    [SerializeField] public Transform fieldType;
    [SerializeField] public TextMeshProUGUI fieldText;

    //所持金テキスト
    [SerializeField] public Transform moneyObject;
    [SerializeField] public TextMeshProUGUI moneyText;

    //ステータス
    [SerializeField] public Transform[] statusOject = new Transform[2];
    [SerializeField] public TextMeshProUGUI[] statusText = new TextMeshProUGUI[2];

    //行動内容
    [SerializeField] public Transform actObject;
    [SerializeField] public Transform[] actName = new Transform[5];
    [SerializeField] public TextMeshProUGUI[] actText = new TextMeshProUGUI[5];
    [SerializeField] public Transform actChoice;
    [SerializeField] public Transform actUpOject;
    [SerializeField] public Transform actDownOject;

    //アイテムコマンド
    [SerializeField] public Transform[] itemOject = new Transform[2];
    [SerializeField] public TextMeshProUGUI[] itemName = new TextMeshProUGUI[2];
    [SerializeField] public Transform[] itemChoice = new Transform[2];
    [SerializeField] public Transform itemChangeChoice;
    [SerializeField] public Transform[] itemUpOject = new Transform[2];
    [SerializeField] public Transform[] itemDownOject = new Transform[2];
    /// <summary>
    /// These two flat arrays are the serialized source for rows 0 and 1 of itemUI; each needs five
    /// assigned entries for StartItemList.
    /// </summary>
    [SerializeField] private Transform[] itemUI0 = new Transform[5];
    [SerializeField] private Transform[] itemUI1 = new Transform[5];
    /// <summary>
    /// Declared with SerializeField, but Unity cannot save a two-dimensional array, so entries stay
    /// null until StartItemList copies them in.
    /// </summary>
    [SerializeField] public Transform[,] itemUI = new Transform[2, 5];
    [SerializeField] public TextMeshProUGUI[,] itemText = new TextMeshProUGUI[2, 5];

    //小ウィンドウ
    [SerializeField] public Transform smallObject;
    [SerializeField] public TextMeshProUGUI smallText;
    [SerializeField] public Transform descriptionObject;
    [SerializeField] public TextMeshProUGUI descriptionText;

    //大ウィンドウ
    [SerializeField] public Transform bigObject;
    [SerializeField] public Transform bigNameObject;
    [SerializeField] public TextMeshProUGUI bigNameText;
    [SerializeField] public TextMeshProUGUI bigText;
    [SerializeField] public Transform bigStatusObject;
    [SerializeField] public TextMeshProUGUI[] statusNo = new TextMeshProUGUI[18];
    [SerializeField] public Transform[] ecipeList = new Transform[7];
    [SerializeField] public Transform[] skillList = new Transform[7];
    [SerializeField] public Image[] skillImage = new Image[7];
    [SerializeField] public TextMeshProUGUI secondName;
    [SerializeField] public TextMeshProUGUI mainName;
    [SerializeField] public TextMeshProUGUI jobName;
    [SerializeField] public Transform[] statusChoice = new Transform[34];

    //使ったユニットチェックリスト
    [SerializeField] public Transform bacList;
    /// <summary>
    /// Flat source for the 7 by 3 bac grid, read in column order by BAC; it needs all 21 entries
    /// assigned, and baAlChApp does the same for bacApp.
    /// </summary>
    [SerializeField] public Transform[] baAlCh = new Transform[21];
    [SerializeField] public Transform[,] bac = new Transform[7, 3];
    [SerializeField] public Image[,] bacSprite = new Image[7, 3];
    [SerializeField] public Transform[] baAlChApp = new Transform[21];
    [SerializeField] public Transform[,] bacApp = new Transform[7, 3];
    [SerializeField] public Image[,] bacAppSprite = new Image[7, 3];
    [SerializeField] public Transform bacCursor;

    //ブラックアウト
    [SerializeField] public Image blackOut;

    //チェックリストを出す
    public void BAC()
    {
        //チェックリスト項目をまとめる。
        for (int i = 0; i < bac.GetLength(0); i++)
        {
            for (int j = 0; j < bac.GetLength(1); j++)
            {
                // Cell [i, j] takes flat index j * 7 + i, so the flat array lists all seven rows
                // of column 0, then column 1, then column 2; for example bac[2, 1] comes from
                // baAlCh[9].
                bac[i, j] = baAlCh[j * bac.GetLength(0) + i];
                // GetComponent returns null for an object without an Image, which leaves that
                // bacSprite cell null.
                bacSprite[i,j] = bac[i, j].GetComponent<Image>();
                bacApp[i, j] = baAlChApp[j * bac.GetLength(0) + i];
                bacAppSprite[i,j] = bacApp[i, j].GetComponent<Image>();
            }
        }
    }

    //GUIを一旦全部消す
    public void GUIReset()
    {
        // Sets each listed panel, row and grid cell inactive in the order below; an unassigned
        // reference or an unfilled grid cell throws NullReferenceException and leaves the later
        // panels showing. blackOut, mainGameCanvas and itemTemplate are not touched.
        titleGUI.gameObject.SetActive(false);
        optionGUI.gameObject.SetActive(false);
        configGUI.gameObject.SetActive(false);
        fieldType.gameObject.SetActive(false);
        moneyObject.gameObject.SetActive(false);
        for (int i = 0; i < statusOject.Length; i++) { statusOject[i].gameObject.SetActive(false); }
        actObject.gameObject.SetActive(false);
        actChoice.gameObject.SetActive(false);
        actUpOject.gameObject.SetActive(false);
        actDownOject.gameObject.SetActive(false);
        for (int i = 0; i < actName.Length; i++) { actName[i].gameObject.SetActive(false); }
        for (int i = 0; i < itemOject.Length; i++) { itemOject[i].gameObject.SetActive(false); }
        for (int i = 0; i < itemChoice.Length; i++) { itemChoice[i].gameObject.SetActive(false); }
        itemChangeChoice.gameObject.SetActive(false);
        for (int i = 0; i < itemUpOject.Length; i++) { itemUpOject[i].gameObject.SetActive(false); }
        for (int i = 0; i < itemDownOject.Length; i++) { itemDownOject[i].gameObject.SetActive(false); }
        for (int i = 0; i < itemUI.GetLength(0); i++)
        {
            for (int j = 0; j < itemUI.GetLength(1); j++)
            {
                itemUI[i, j].gameObject.SetActive(false);
            }
        }
        smallObject.gameObject.SetActive(false);
        descriptionObject.gameObject.SetActive(false);
        bigObject.gameObject.SetActive(false);
        bigNameObject.gameObject.SetActive(false);
        bigStatusObject.gameObject.SetActive(false);
        for (int i = 0; i < ecipeList.Length; i++) { ecipeList[i].gameObject.SetActive(false); }
        for (int i = 0; i < skillList.Length; i++) { skillList[i].gameObject.SetActive(false); }
        for (int i = 0; i < statusChoice.Length; i++) { statusChoice[i].gameObject.SetActive(false); }
        bacList.gameObject.SetActive(false);
        for (int i = 0; i < bac.GetLength(0); i++)
        {
            for (int j = 0; j < bac.GetLength(1); j++)
            {
                bac[i, j].gameObject.SetActive(false);
                bacApp[i, j].gameObject.SetActive(false);
            }
        }
        bacCursor.gameObject.SetActive(false);
    }

    //GUI表示
    public void GUIDisplay(int mode, int phase)
    {
        GUIReset();
    }

    //アイテムリスト作る
    public void StartItemList()
    {
        // Runs once per column, five times, filling both itemUI rows and their text components
        // from itemUI0 and itemUI1.
        for (int i = 0; i < itemUI.GetLength(1); i++)
        {
            itemUI[0, i] = itemUI0[i];
            // Transform.Find with a plain name searches only direct children, so each item object
            // needs a child named exactly "Text (TMP)" carrying a TextMeshProUGUI, or this line
            // throws.
            itemText[0, i] = itemUI[0, i].Find("Text (TMP)").GetComponent<TextMeshProUGUI>();

            itemUI[1, i] = itemUI1[i];
            itemText[1, i] = itemUI[1, i].Find("Text (TMP)").GetComponent<TextMeshProUGUI>();

            // Only row 0 is labelled, with its column index: the third slot shows "2", while row 1
            // keeps the text it had.
            itemText[0, i].text = i.ToString();
        }
    }

    //エクストラテキストを表示
    public void OverChat()
    {

    }

    //チャットを整える
    public void ChatSort()
    {

    }

    //行動アイコンを動かす
    public void ActionIconMove(string ai)
    {

    }

    //権利者の状態
    public void DistributorStatus(string name,int rank,int money)
    {

    }
}
