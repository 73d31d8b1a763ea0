/*
 * Drives a Scene through the title screen with key presses and checks its GUI and game state. Each
 * test starts from Play.New, which clears the static menu state first. The persistence tests
 * change settings or save data, then start a second scene with Play.New(Play.Dir(s)), so the
 * restart reads the same data folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Play;

public class TitleTests
{
    [Fact]
    public void TitleCursorWrapsAndOptionsOpen()
    {
        var s = Play.New();
        s.Press(KeyCode.UpArrow);
        // Up from the starting entry puts the cursor at anchored y -50, and Down brings it back to
        // 50, which is the wrap the test name describes.
        Assert.Equal(-50, Y(s.mss.guis.titleChoice));
        s.Press(KeyCode.DownArrow);
        Assert.Equal(50, Y(s.mss.guis.titleChoice));
        s.Press(KeyCode.UpArrow);
        s.Press(KeyCode.C);
        s.Wait(1);
        Assert.True(s.mss.guis.optionGUI.gameObject.activeSelf);
    }

    [Fact]
    public void VolumesAreKeptAcrossARestart()
    {
        var s = Play.New();
        s.Press(KeyCode.UpArrow);
        s.Press(KeyCode.C);
        s.Press(KeyCode.RightArrow);
        s.Press(KeyCode.RightArrow);
        // Two Right presses give 7 * 0.05 = 0.35, so the BGM level moves in 0.05 volume steps.
        Assert.Equal(7 * 0.05f, s.mss.bgmSuc[0].volume, 3);
        s.Press(KeyCode.DownArrow);
        s.Press(KeyCode.LeftArrow);
        Assert.Equal(0.4f, s.mss.seSuc.volume, 3);
        s.Press(KeyCode.UpArrow);
        s.Press(KeyCode.UpArrow);
        s.Press(KeyCode.C);

        var again = Play.New(Play.Dir(s));
        // The SE level 4 gives the 0.4 volume checked above, so the SE scale differs from the BGM
        // scale.
        Assert.Equal(new[] { 7, 4 }, again.mss.bgmseVolume);
        Assert.Equal(0.4f, again.mss.seSuc.volume, 3);
    }

    [Fact]
    public void KeyConfigDecidesWhichSlotAPadButtonDrives()
    {
        var s = Play.New();
        s.Press(KeyCode.UpArrow);
        s.Press(KeyCode.C);
        s.Press(KeyCode.UpArrow);
        s.Press(KeyCode.UpArrow);
        s.Press(KeyCode.C);
        Assert.True(s.mss.guis.configGUI.gameObject.activeSelf);
        Assert.Equal("決定", s.mss.guis.configTextGUI[0].text);
        s.Press(KeyCode.RightArrow);
        Assert.Equal("キャンセル", s.mss.guis.configTextGUI[0].text);
        s.Press(KeyCode.C);
        s.Press(KeyCode.DownArrow);
        s.Press(KeyCode.C);

        // The pad is added before the restart so the new scene reads it. The finally block removes
        // it so later tests start without it.
        var pad = new Gamepad();
        Gamepad.all.Add(pad);
        try
        {
            var again = Play.New(Play.Dir(s));
            pad.buttonEast.value = 1;
            again.Frame();
            // After the remap, buttonEast drives slot 2 and leaves slot 1 at 0.
            Assert.Equal(1, again.mss.inps.key[2]);
            Assert.Equal(0, again.mss.inps.key[1]);
            //Zを押したままでも、後ろの枠(メニュー)のボタンが効く(キャンセルは押し続け)
            pad.buttonEast.value = 0;
            pad.buttonNorth.value = 1;
            again.Frame(KeyCode.Z);
            // key[n] counts consecutive held frames. Slot 2 keeps counting through Z to reach 2,
            // while buttonNorth starts slot 3 at 1.
            Assert.Equal((2, 1), (again.mss.inps.key[2], again.mss.inps.key[3]));
            //2つのボタンを同時に押せば、両方の枠が効く
            pad.buttonEast.value = 1;
            again.Frame();
            Assert.Equal((3, 2), (again.mss.inps.key[2], again.mss.inps.key[3]));
        }
        finally { Gamepad.all.Remove(pad); }
    }

    [Fact]
    public void ContinueIsRefusedOnAFreshSave()
    {
        var s = Play.New();
        // A fresh start writes exactly one .json file under SaveFolder.
        Assert.Single(Directory.GetFiles(Path.Combine(Play.Dir(s), "SaveFolder"), "*.json"));
        s.Screen();
        s.Press(KeyCode.DownArrow);
        s.Press(KeyCode.C);
        // The refusal shows up only as these sounds. The title stays open and no map load begins.
        Assert.Contains("sound seList[2] seList[5]", s.Screen());
        Assert.True(s.mss.titleF);
        Assert.False(s.mss.mapLoad);
    }

    [Fact]
    public void NewGameSetsUpTheHeroAndStartsTheMapLoad()
    {
        var s = Play.New();
        s.Frame(KeyCode.C);
        Assert.True(s.mss.mapLoad);
        Assert.Equal(2, s.mgs.mapNo);
        Assert.True(s.mgs.allyClass[0].cEnable);
        Assert.Equal(s.mss.stas.charaS[7].cName, s.mgs.allyClass[0].cName);
        Assert.True(s.mgs.allyClass[0].cHP > 0 && s.mgs.allyClass[0].cHP == s.mgs.allyClass[0].ctMHP);
    }

    [Fact]
    public void SaveFileIsEncryptedAndReadBack()
    {
        var s = Play.New();
        s.mss.mssd.money = 4321;
        s.mss.ssd[3].cName = "テスト";
        s.mss.ssd[3].cpItem0[2] = 42;
        s.mss.efsd.eFlag[7] = true;
        s.mss.Save();
        string file = Directory.GetFiles(Path.Combine(Play.Dir(s), "SaveFolder")).Single();
        // The written money value must not appear as plain text in the file.
        Assert.DoesNotContain("4321", File.ReadAllText(file));
        Assert.Equal(23, File.ReadAllLines(file).Length);

        var again = Play.New(Play.Dir(s));
        Assert.Equal(4321, again.mss.mssd.money);
        Assert.Equal("テスト", again.mss.ssd[3].cName);
        Assert.Equal(42, again.mss.ssd[3].cpItem0[2]);
        Assert.True(again.mss.efsd.eFlag[7]);
    }
}
