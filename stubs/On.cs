// Stand-in for the host's hook events (On.*, HookGen style): an event and its orig_ delegate for each hooked method.
// A hooked method of the stand-in runs its hooks newest first, each hook's orig running the next, down to its plain body.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace On
{
    internal static class HookChain
    {
        internal static TOrig Build<TOrig>(Delegate hooks, TOrig body, Func<Delegate, TOrig, TOrig> wrap) where TOrig : Delegate
        {
            if (hooks != null)
            {
                foreach (Delegate hook in hooks.GetInvocationList())
                {
                    body = wrap(hook, body);
                }
            }
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;

        internal static void RunOnModsInit(global::RainWorld self, orig_OnModsInit body) =>
            HookChain.Build(OnModsInit, body, (hook, orig) => s => ((hook_OnModsInit)hook)(orig, s))(self);
    }

    public static class Player
    {
        public delegate Color orig_ShortCutColor(global::Player self);
        public delegate Color hook_ShortCutColor(orig_ShortCutColor orig, global::Player self);
        public static event hook_ShortCutColor ShortCutColor;

        public delegate void orig_InitiateGraphicsModule(global::Player self);
        public delegate void hook_InitiateGraphicsModule(orig_InitiateGraphicsModule orig, global::Player self);
        public static event hook_InitiateGraphicsModule InitiateGraphicsModule;

        internal static Color RunShortCutColor(global::Player self, orig_ShortCutColor body) =>
            HookChain.Build(ShortCutColor, body, (hook, orig) => s => ((hook_ShortCutColor)hook)(orig, s))(self);

        internal static void RunInitiateGraphicsModule(global::Player self, orig_InitiateGraphicsModule body) =>
            HookChain.Build(InitiateGraphicsModule, body, (hook, orig) => s => ((hook_InitiateGraphicsModule)hook)(orig, s))(self);
    }

    public static class Spear
    {
        public delegate void orig_DrawSprites(global::Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public delegate void hook_DrawSprites(orig_DrawSprites orig, global::Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public static event hook_DrawSprites DrawSprites;

        internal static void RunDrawSprites(global::Spear self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos, orig_DrawSprites body) =>
            HookChain.Build(DrawSprites, body, (hook, orig) => (s, l, c, t, p) => ((hook_DrawSprites)hook)(orig, s, l, c, t, p))(self, sLeaser, rCam, timeStacker, camPos);

        public static class Umbilical
        {
            public delegate void orig_DrawSprites(global::Spear.Umbilical self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
            public delegate void hook_DrawSprites(orig_DrawSprites orig, global::Spear.Umbilical self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
            public static event hook_DrawSprites DrawSprites;

            internal static void RunDrawSprites(global::Spear.Umbilical self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos, orig_DrawSprites body) =>
                HookChain.Build(DrawSprites, body, (hook, orig) => (s, l, c, t, p) => ((hook_DrawSprites)hook)(orig, s, l, c, t, p))(self, sLeaser, rCam, timeStacker, camPos);
        }
    }

    public static class PlayerGraphics
    {
        public delegate List<string> orig_ColoredBodyPartList(SlugcatStats.Name slugcatID);
        public delegate List<string> hook_ColoredBodyPartList(orig_ColoredBodyPartList orig, SlugcatStats.Name slugcatID);
        public static event hook_ColoredBodyPartList ColoredBodyPartList;

        public delegate List<string> orig_DefaultBodyPartColorHex(SlugcatStats.Name slugcatID);
        public delegate List<string> hook_DefaultBodyPartColorHex(orig_DefaultBodyPartColorHex orig, SlugcatStats.Name slugcatID);
        public static event hook_DefaultBodyPartColorHex DefaultBodyPartColorHex;

        public delegate Color orig_SlugcatColor(SlugcatStats.Name i);
        public delegate Color hook_SlugcatColor(orig_SlugcatColor orig, SlugcatStats.Name i);
        public static event hook_SlugcatColor SlugcatColor;

        public delegate void orig_PopulateJollyColorArray(SlugcatStats.Name reference);
        public delegate void hook_PopulateJollyColorArray(orig_PopulateJollyColorArray orig, SlugcatStats.Name reference);
        public static event hook_PopulateJollyColorArray PopulateJollyColorArray;

        internal static List<string> RunColoredBodyPartList(SlugcatStats.Name slugcatID, orig_ColoredBodyPartList body) =>
            HookChain.Build(ColoredBodyPartList, body, (hook, orig) => n => ((hook_ColoredBodyPartList)hook)(orig, n))(slugcatID);

        internal static List<string> RunDefaultBodyPartColorHex(SlugcatStats.Name slugcatID, orig_DefaultBodyPartColorHex body) =>
            HookChain.Build(DefaultBodyPartColorHex, body, (hook, orig) => n => ((hook_DefaultBodyPartColorHex)hook)(orig, n))(slugcatID);

        internal static Color RunSlugcatColor(SlugcatStats.Name i, orig_SlugcatColor body) =>
            HookChain.Build(SlugcatColor, body, (hook, orig) => n => ((hook_SlugcatColor)hook)(orig, n))(i);

        internal static void RunPopulateJollyColorArray(SlugcatStats.Name reference, orig_PopulateJollyColorArray body) =>
            HookChain.Build(PopulateJollyColorArray, body, (hook, orig) => n => ((hook_PopulateJollyColorArray)hook)(orig, n))(reference);
    }

    public static class ArenaGameSession
    {
        public delegate void orig_ctor(global::ArenaGameSession self, global::RainWorldGame game);
        public delegate void hook_ctor(orig_ctor orig, global::ArenaGameSession self, global::RainWorldGame game);
        public static event hook_ctor ctor;

        internal static void Runctor(global::ArenaGameSession self, global::RainWorldGame game, orig_ctor body) =>
            HookChain.Build(ctor, body, (hook, orig) => (s, g) => ((hook_ctor)hook)(orig, s, g))(self, game);
    }
}
