using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The scene that play/ builds, started in a fresh data folder.</summary>
public static class Play
{
    public static Scene New(string dir = null)
    {
        dir ??= Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        //the menu state is static: clear it as a fresh start of the program has it
        Array.Clear(MainGameScript.cNo);
        Array.Clear(MainGameScript.cCheck);
        Array.Clear(MainGameScript.menuCursor);
        Array.Clear(MainGameScript.cAcseesNo);
        MainGameScript.inputlag = 0;
        var scene = new Scene(dir);
        scene.Start();
        scene.Wait(2);
        return scene;
    }

    public static string Dir(Scene s) => Application.dataPath;

    /// <summary>New Game, the opening read to its end.</summary>
    public static Scene NewGame(string dir = null)
    {
        var s = New(dir);
        s.Press(KeyCode.C);
        s.Wait(30);
        Read(s);
        return s;
    }

    /// <summary>Presses C until the event ends (at most n presses).</summary>
    public static void Read(Scene s, int n = 40)
    {
        for (int i = 0; i < n && s.mss.eventF; i++)
        {
            s.Press(KeyCode.C);
            s.Wait(3);
        }
    }

    /// <summary>Puts the player on a map as the events do, and waits for the load.</summary>
    public static void Load(Scene s, int map, int x, int y, int dir = 0)
    {
        s.mgs.mapNo = map;
        s.mgs.pPosX = x;
        s.mgs.pPosY = y;
        s.mgs.pDirection = dir;
        s.mss.mapLoad = true;
        s.Wait(20);
    }

    /// <summary>One tile step (or a turn) per key.</summary>
    public static void Walk(Scene s, params KeyCode[] keys)
    {
        foreach (var k in keys)
        {
            s.Frame(k);
            s.Wait(9);
        }
    }

    public static (int, int) At(Scene s) => (s.mgs.fmc.cPosX, s.mgs.fmc.cPosY);

    /// <summary>Moves the command cursor to the command with this id and confirms it.</summary>
    public static void Command(Scene s, int id)
    {
        var list = new List<object[]>();
        s.mgs.MenuCommand(ref list);
        int to = list.FindIndex(c => (int)c[0] == id);
        Xunit.Assert.True(to >= 0, "no command " + id);
        int at = MainGameScript.menuCursor[0] + MainGameScript.menuCursor[1];
        for (; at < to; at++) s.Press(KeyCode.DownArrow);
        for (; at > to; at--) s.Press(KeyCode.UpArrow);
        s.Press(KeyCode.C);
    }

    /// <summary>Puts a battle unit on (x, y), its destination there too.</summary>
    public static void Put(Character c, int x, int y)
    {
        (c.cPosX, c.cPosY) = (c.cDPosX, c.cDPosY) = (x, y);
        (c.cRPosX, c.cRPosY) = (x + 0.5f, y + 0.5f);
    }

    /// <summary>Ends the player's turn; the CPU's turn runs with C pressed through its attacks and items.</summary>
    public static string EnemyTurn(Scene s)
    {
        s.Press(KeyCode.Z);
        s.Press(KeyCode.C);
        s.Wait(2);
        Xunit.Assert.Contains("敵のターンです", s.mss.guis.smallText.text);
        s.Press(KeyCode.C);
        string seen = "";
        for (int i = 0; i < 20; i++)
        {
            s.Wait(30);
            seen += s.Screen();
            if (s.mgs.bms.doTeam == 0)
            {
                break;
            }
            s.Press(KeyCode.C);
        }
        return seen;
    }

    public static string Small(Scene s) => s.mss.guis.smallText.text;

    /// <summary>The sounds played since the last call.</summary>
    public static string Sounds()
    {
        string r = string.Join(" ", AudioSource.played.Select(c => c.name));
        AudioSource.played.Clear();
        return r;
    }

    public static float Y(Transform t) => ((RectTransform)t).anchoredPosition.y;
}
