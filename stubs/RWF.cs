// Stand-in for RWF (silky.rwf), the game mod that the plugin depends on: its song screen, which
// plays one song by name and raises the events that mods hook, drawing nothing.
using System;
using UnityEngine;
using RWF.Swagshit;

namespace RWF.Swagshit
{
    public class Song
    {
        public string Name;
    }
}

namespace RWF
{
    public static class Conductor
    {
        // In ms; negative during the count-in.
        public static float songPosition;
        public static float bpm;

        public static int curBeat => (int)Math.Floor(songPosition / (60000f / bpm));
    }

    public class Note
    {
    }

    // A lane's receptor, or a character: something with a place on the screen.
    public class Sprite
    {
        public Vector2 pos;

        public Sprite(float x, float y)
        {
            pos = new Vector2(x, y);
        }
    }

    public class FunkinMenu
    {
        public static event Action<FunkinMenu> OnUpdate;
        public static event Action<FunkinMenu> OnCreate;
        public static event Action<FunkinMenu, Note> OnEnemyHit;

        public Song SONG;
        public float health = 1f;
        public float gameZoom = 1f;
        public float hudZoom = 1f;
        public Sprite[] opponentStrums = new Sprite[4];
        public Sprite[] playerStrums = new Sprite[4];
        public Sprite dad = new Sprite(200f, 300f);
        public Menu.Page[] pages = { new Menu.Page(), new Menu.Page() };

        public FunkinMenu(string songName, float bpm)
        {
            SONG = new Song { Name = songName };
            Conductor.bpm = bpm;
            for (int i = 0; i < 4; i++)
            {
                opponentStrums[i] = new Sprite(100f + 112f * i, 50f);
                playerStrums[i] = new Sprite(740f + 112f * i, 50f);
            }
            OnCreate?.Invoke(this);
        }

        // One frame: the song moves on by elapsed ms.
        public void Update(float elapsed)
        {
            Conductor.songPosition += elapsed;
            OnUpdate?.Invoke(this);
        }

        // The opponent hits a note.
        public void EnemyHit(Note note)
        {
            OnEnemyHit?.Invoke(this, note);
        }

        public void Add_Camera_Zoom(float game, float hud)
        {
            gameZoom += game;
            hudZoom += hud;
        }
    }
}
