/*
 * Base of both test classes: creates the host and plug-in once, then per test resets the static
 * settings and builds a fresh game, room and camera. Parallel runs are off because the tests share
 * that static state.
 */
using System;
using System.Linq;
using RWCustom;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gakvu.Tests
{
    // Does the host's part, as the example does: the plug-in starts once (its state is static); each test gets fresh
    // settings and a new game with a room and its camera.
    public abstract class HostTest
    {
        /// <summary>
        /// Initialised once, when the class is first used, so Awake and OnModsInit run a single
        /// time for all tests.
        /// </summary>
        protected static readonly RainWorld rainWorld = Start();
        protected readonly RainWorldGame game;
        protected readonly Room room;
        protected readonly RoomCamera camera;

        private static RainWorld Start()
        {
            var rainWorld = new RainWorld();
            ModManager.JollyCoop = true;
            new Gakvu().Awake();
            rainWorld.OnModsInit();
            return rainWorld;
        }

        /// <summary>
        /// xUnit builds a new instance per test, so this runs before each one; clearing jollyColors
        /// keeps one test's palette out of the next.
        /// </summary>
        protected HostTest()
        {
            ModManager.MSC = false;
            ModManager.CoopAvailable = false;
            rainWorld.options = new Options();
            Custom.rainWorld = rainWorld;
            PlayerGraphics.jollyColors = null;
            game = new RainWorldGame(rainWorld);
            room = new Room(game);
            camera = new RoomCamera(game, room);
        }

        /// <summary>
        /// setUp runs before the player is added to the room, so fields such as bodyMode are
        /// already set when the room first sees it.
        /// </summary>
        protected Player AddPlayer(SlugcatStats.Name name, int playerNumber = 0, Action<Player> setUp = null)
        {
            var player = new Player(room.world, name, playerNumber);
            setUp?.Invoke(player);
            room.AddObject(player);
            return player;
        }

        protected FSprite[] Sprites(object drawable) => camera.spriteLeasers.First(s => s.drawableObject == drawable).sprites;

        protected void Frame()
        {
            room.Update();
            camera.DrawUpdate(1f);
        }

        protected static readonly Color Cyan = new Color(113 / 255f, 251 / 255f, 253 / 255f);

        protected static void AssertColor(Color expected, Color actual)
        {
            // Alpha is ignored; 0.002 is about half of one 8-bit step (1/255 ≈ 0.0039).
            Assert.True(Math.Abs(expected.r - actual.r) < 0.002f && Math.Abs(expected.g - actual.g) < 0.002f && Math.Abs(expected.b - actual.b) < 0.002f, $"expected {expected}, got {actual}");
        }
    }
}
