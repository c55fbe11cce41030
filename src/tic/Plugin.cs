/*
 * Adds per-song "modchart" effects and health rules to the rhythm-game menu from the RWF
 * dependency, and also loads a few image atlases and registers an options screen. OnEnable
 * subscribes handlers to FunkinMenu's update, enemy-hit and create events, and hooks two stages of
 * the game's mod initialisation. The options object registered at mods init fills the static
 * toggles that the handlers read. On each update, for three exactly matched song names, a
 * beat-scaled phase from the Conductor moves the strum lanes along sine and cosine paths, unless
 * boring mode is on.
 */
using System;

using UnityEngine;

using BepInEx;

using RWF;
using RWF.Swagshit;

namespace tic
{
    /// <summary>
    /// The BepInDependency attribute makes this plugin require the plugin whose GUID is RWF_GUID.
    /// </summary>
    [BepInPlugin(PLUGIN_GUID, PLUGIN_NAME, PLUGIN_VERSION)]
    [BepInDependency(RWF_GUID)]
    internal class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// PLUGIN_GUID also keys the options registration in LoadResources.
        /// </summary>
        public const string PLUGIN_GUID = "the.charts.ever";
        public const string PLUGIN_NAME = "the charts ever";
        public const string PLUGIN_VERSION = "2.0.0";

        public const string RWF_GUID = "silky.rwf";


        /// <summary>
        /// Set on the first PostModsInit call, so the atlases load once even if that stage runs
        /// again.
        /// </summary>
        private bool init;


        /// <summary>
        /// OnModsInit goes through Extras.WrapInit, which runs the game's original first and then
        /// runs LoadResources a single time, logging any exception instead of rethrowing it.
        /// </summary>
        public void OnEnable()
        {
            FunkinMenu.OnUpdate += FunkinMenu_OnUpdate;
            FunkinMenu.OnEnemyHit += FunkinMenu_OnEnemyHit;
            FunkinMenu.OnCreate += FunkinMenu_OnCreate;
            On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);
            On.RainWorld.PostModsInit += RainWorld_PostModsInit;
        }
        private void LoadResources(RainWorld rainWorld)
        {
            // Constructing ballsOptions binds the static invulny and boringMode configurables, and
            // the update handler reads their Value, so this must run before that handler uses
            // them.
            MachineConnector.SetRegisteredOI(PLUGIN_GUID, new ballsOptions());
        }

        private void LoadFunkinAtlasImg(string path)
        {
            // Paths are relative to funkin/images/, so "ratings/sick" loads the atlas
            // "funkin/images/ratings/sick".
            Futile.atlasManager.LoadAtlas("funkin/images/"+ path);
        }

        private void RainWorld_PostModsInit(On.RainWorld.orig_PostModsInit orig, RainWorld self)
        {
            // The original runs before the atlases load, and the flag is set before the loop, so a
            // throwing load is not retried on a later call.
            orig.Invoke(self);
            if (init) return;
            init = true;
            string[] filenames =
            [
                "stages/scarycubeland",
                "ratings/bad",
                "ratings/good",
                "ratings/perfect",
                "ratings/shit",
                "ratings/sick",
            ];

            foreach (string filename in filenames)
            {
                LoadFunkinAtlasImg(filename);

            }
        }

        private void FunkinMenu_OnUpdate(FunkinMenu self)
        {
            // Both phases share the songPosition/350 term, and bpm/160 makes their speed scale
            // with tempo. At 160 bpm, phase rises by 1 radian per 350 units of song position;
            // since 640 = 4 × 160, slowPhase is a quarter of phase.
            float phase = (Conductor.songPosition / 350) * (Conductor.bpm / 160f);
            float slowPhase = (Conductor.songPosition / 350) * (Conductor.bpm / 640f);
            System.Random rand = new System.Random();



            // With invincibility on, health is floored at 0.01 on every update, so it cannot stay
            // lower.
            if (ballsOptions.invulny.Value && self.health < 0.01f) self.health = 0.01f;

            // Panphobia sways each lane horizontally by up to 5 units, adding to the position the
            // strum has during this update. The lanes are 2 radians apart in phase (0, 2, … 14),
            // so neighbouring lanes never move in step. Skipped when boring mode is on or the
            // current beat is negative.
            if (self.SONG.Name == "Panphobia" && !ballsOptions.boringMode.Value && Conductor.curBeat >= 0)
            {
                double offsetDad1 = 5 * Math.Sin(phase + (0f)) * (1 + 0f);
                double offsetDad2 = 5 * Math.Sin(phase + (2f)) * (1 + 0f);
                double offsetDad3 = 5 * Math.Sin(phase + (4f)) * (1 + 0f);
                double offsetDad4 = 5 * Math.Sin(phase + (6f)) * (1 + 0f);

                double offsetBF1 = 5 * Math.Sin(phase + (8f)) * (1 + 0f);
                double offsetBF2 = 5 * Math.Sin(phase + (10f)) * (1 + 0f);
                double offsetBF3 = 5 * Math.Sin(phase + (12f)) * (1 + 0f);
                double offsetBF4 = 5 * Math.Sin(phase + (14f)) * (1 + 0f);


                self.opponentStrums[0].pos.x += (float)offsetDad1;
                self.opponentStrums[1].pos.x += (float)offsetDad2;
                self.opponentStrums[2].pos.x += (float)offsetDad3;
                self.opponentStrums[3].pos.x += (float)offsetDad4;

                self.playerStrums[0].pos.x += (float)offsetBF1;
                self.playerStrums[1].pos.x += (float)offsetBF2;
                self.playerStrums[2].pos.x += (float)offsetBF3;
                self.playerStrums[3].pos.x += (float)offsetBF4;
            }

            // Quaternion uses the quarter-speed phase with lanes only 0.2 radians apart, giving a
            // slow wave across all eight lanes. Opponent lanes lag by 0.6 down to 0 and player
            // lanes lead by 0 up to 0.6, so the two sides meet at offset 0 in the middle.
            if (self.SONG.Name == "Quaternion" && !ballsOptions.boringMode.Value && Conductor.curBeat >= 0)
            {
                double offsetNoteDad1 = Math.Sin(slowPhase - 0.6);
                double offsetNoteDad2 = Math.Sin(slowPhase - 0.4);
                double offsetNoteDad3 = Math.Sin(slowPhase - 0.2);
                double offsetNoteDad4 = Math.Sin(slowPhase - 0.0);

                double offsetNoteBF1 = Math.Sin(slowPhase + 0.0);
                double offsetNoteBF2 = Math.Sin(slowPhase + 0.2);
                double offsetNoteBF3 = Math.Sin(slowPhase + 0.4);
                double offsetNoteBF4 = Math.Sin(slowPhase + 0.6);


                // Equals offsetNoteBF1, so the opponent character bobs vertically by up to 10
                // units in step with the first player lane.
                double offsetDad = Math.Sin(slowPhase + (0f)) * (1 + 0f);

                self.opponentStrums[0].pos.x += 10f * (float)offsetNoteDad1;
                self.opponentStrums[1].pos.x += 10f * (float)offsetNoteDad2;
                self.opponentStrums[2].pos.x += 10f * (float)offsetNoteDad3;
                self.opponentStrums[3].pos.x += 10f * (float)offsetNoteDad4;

                // The negative amplitude makes player lanes swing opposite in x to opponent lanes
                // at the same phase.
                self.playerStrums[0].pos.x += -10f * (float)offsetNoteBF1;
                self.playerStrums[1].pos.x += -10f * (float)offsetNoteBF2;
                self.playerStrums[2].pos.x += -10f * (float)offsetNoteBF3;
                self.playerStrums[3].pos.x += -10f * (float)offsetNoteBF4;

                self.dad.pos.y += 10f * (float)offsetDad;
            }

            if (self.SONG.Name == "Thearchy BSide" && !ballsOptions.boringMode.Value && Conductor.curBeat >= 0)
            {
                // rand.Next's upper bound is exclusive, so x is an integer from -5 to 4 and y from
                // -3 to 2. The container is assigned, not offset, so it jumps to a fresh position
                // on each update.
                self.pages[1].Container.x = rand.Next(-5, 5);
                self.pages[1].Container.y = rand.Next(-3, 3);

                double offsetNoteDadX1 = Math.Sin(phase + (0f)) * (1 + 0f);
                double offsetNoteDadX2 = Math.Sin(phase + (2f)) * (1 + 0f);
                double offsetNoteDadX3 = Math.Sin(phase + (4f)) * (1 + 0f);
                double offsetNoteDadX4 = Math.Sin(phase + (6f)) * (1 + 0f);

                double offsetNoteBFX1 = Math.Sin(phase + (8f)) * (1 + 0f);
                double offsetNoteBFX2 = Math.Sin(phase + (10f)) * (1 + 0f);
                double offsetNoteBFX3 = Math.Sin(phase + (12f)) * (1 + 0f);
                double offsetNoteBFX4 = Math.Sin(phase + (14f)) * (1 + 0f);

                double offsetNoteDadY1 = Math.Cos(phase + (0f)) * (1 + 0f);
                double offsetNoteDadY2 = Math.Cos(phase + (2f)) * (1 + 0f);
                double offsetNoteDadY3 = Math.Cos(phase + (4f)) * (1 + 0f);
                double offsetNoteDadY4 = Math.Cos(phase + (6f)) * (1 + 0f);

                double offsetNoteBFY1 = Math.Cos(phase + (8f)) * (1 + 0f);
                double offsetNoteBFY2 = Math.Cos(phase + (10f)) * (1 + 0f);
                double offsetNoteBFY3 = Math.Cos(phase + (12f)) * (1 + 0f);
                double offsetNoteBFY4 = Math.Cos(phase + (14f)) * (1 + 0f);

                // Sine for x with amplitude 3 and cosine for y with amplitude 2 trace an ellipse 6
                // units wide and 4 tall for each lane, with the lanes 2 radians apart on it.
                self.opponentStrums[0].pos.x += 3f * (float)offsetNoteDadX1;
                self.opponentStrums[1].pos.x += 3f * (float)offsetNoteDadX2;
                self.opponentStrums[2].pos.x += 3f * (float)offsetNoteDadX3;
                self.opponentStrums[3].pos.x += 3f * (float)offsetNoteDadX4;

                self.opponentStrums[0].pos.y += 2f * (float)offsetNoteDadY1;
                self.opponentStrums[1].pos.y += 2f * (float)offsetNoteDadY2;
                self.opponentStrums[2].pos.y += 2f * (float)offsetNoteDadY3;
                self.opponentStrums[3].pos.y += 2f * (float)offsetNoteDadY4;



                // Player lanes use negated amplitudes, so they circle in the same direction as the
                // opponent lanes, half a turn apart.
                self.playerStrums[0].pos.x += -3f * (float)offsetNoteBFX1;
                self.playerStrums[1].pos.x += -3f * (float)offsetNoteBFX2;
                self.playerStrums[2].pos.x += -3f * (float)offsetNoteBFX3;
                self.playerStrums[3].pos.x += -3f * (float)offsetNoteBFX4;

                self.playerStrums[0].pos.y += -2f * (float)offsetNoteBFY1;
                self.playerStrums[1].pos.y += -2f * (float)offsetNoteBFY2;
                self.playerStrums[2].pos.y += -2f * (float)offsetNoteBFY3;
                self.playerStrums[3].pos.y += -2f * (float)offsetNoteBFY4;
            }
        }

        /// <summary>
        /// Opponent note hits cost health for two songs only, and each drain stops once health is
        /// at or below 0.1.
        /// </summary>
        private void FunkinMenu_OnEnemyHit(FunkinMenu self, Note daNote)
        {
            // Example: at 0.11 a hit leaves 0.087, after which Panphobia hits no longer drain
            // health.
            if (self.SONG.Name == "Panphobia" && self.health > 0.1f) self.health -= 0.023f;
            if (self.SONG.Name == "Thearchy BSide")
            {
                self.Add_Camera_Zoom(0.02f, 0.005f);
                // Dividing by 1.3 removes about 23% per hit: 1.0 becomes about 0.769, and 0.12
                // becomes about 0.092, after which the drain stops.
                if (self.health > 0.1f) self.health = self.health / 1.3f;
            }
        }

        private void FunkinMenu_OnCreate(FunkinMenu self)
        {
        }
    }
}
