// Stand-in for the Unity prefab and Resources assets: placeholder builders for every Resources path the code loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using TouchScript.Gestures;

namespace Placeholders
{
    public static partial class PlaceholderAssets
    {
        /// <summary>
        /// Figure prefabs: name and the [x, y] cells of their blocks (row 0 at the bottom), as pairs.
        /// In the tutorial one clockwise turn of L-Block and Z-Block fits the locked cells.
        /// </summary>
        private static readonly KeyValuePair<string, int[]>[] FigureCells =
        {
            new KeyValuePair<string, int[]>("L-Block", new[] { 0, 0, 1, 0, 2, 0, 2, 1 }),
            new KeyValuePair<string, int[]>("Back-L-Block", new[] { 0, 0, 1, 0, 2, 0, 0, 1 }),
            new KeyValuePair<string, int[]>("Z-Block", new[] { 0, 0, 1, 0, 1, 1, 2, 1 }),
            new KeyValuePair<string, int[]>("S-Block", new[] { 1, 0, 2, 0, 0, 1, 1, 1 }),
            new KeyValuePair<string, int[]>("T-Block", new[] { 0, 0, 1, 0, 2, 0, 1, 1 }),
            new KeyValuePair<string, int[]>("Stick", new[] { 0, 0, 1, 0, 2, 0 }),
            new KeyValuePair<string, int[]>("ShortStick", new[] { 0, 0, 1, 0 }),
            new KeyValuePair<string, int[]>("Dot", new[] { 0, 0 }),
            new KeyValuePair<string, int[]>("Corner", new[] { 0, 0, 1, 0, 0, 1 }),
            new KeyValuePair<string, int[]>("Cube", new[] { 0, 0, 1, 0, 0, 1, 1, 1 }),
            new KeyValuePair<string, int[]>("Cleaner", new[] { 0, 0, 1, 0, 2, 0, 0, 1, 1, 1, 2, 1, 0, 2, 1, 2, 2, 2 }),
        };

        private static void RegisterResources()
        {
            Engine.RegisterResource("config", LoadConfig);
            Engine.RegisterResource("Prefabs/Block", () => BuildBlock().gameObject);
            Engine.RegisterResource("Prefabs/Cell", BuildCell);
            Engine.RegisterResource("Prefabs/UI/TargetCounter", BuildTargetCounter);
            Engine.RegisterResource("Prefabs/BonusDrop", BuildBonusDrop);
            Engine.RegisterResource("Prefabs/Hand", () => Sprite<tk2dSprite>(null, "Hand", "Hand", 0f, 0f).gameObject);
            Engine.RegisterResource("Prefabs/Particles/Confetti", () => new GameObject("Confetti", typeof(ParticleSystem)));
            foreach (var figure in FigureCells)
            {
                var name = figure.Key;
                var cells = figure.Value;
                Engine.RegisterResource("Prefabs/Figures/" + name, () => BuildFigure(name, cells));
            }
            foreach (var path in AudioPaths())
            {
                var clipPath = path;
                Engine.RegisterResource(clipPath, () => SilentClip(clipPath));
            }
        }

        /// <summary>The level config shipped next to the binaries (Resources/config.xml); null when missing.</summary>
        private static UnityEngine.Object LoadConfig()
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "config.xml");
            if (!File.Exists(file))
            {
                Debug.LogError("Placeholder assets: no config at " + file);
                return null;
            }
            var config = new TextAsset(File.ReadAllText(file));
            config.name = "config";
            return config;
        }

        /// <summary>A block: Main sprite and the Top sprite 10 pixels above it.</summary>
        private static Block BuildBlock()
        {
            var block = Child(null, "Block", 0f, 0f).AddComponent<Block>();
            block.Main = Sprite<tk2dSprite>(block.transform, "Main", "Block", 0f, 0f);
            block.Top = Sprite<tk2dSprite>(block.transform, "Top", "BlockTop", 0f, 10f, -0.1f);
            return block;
        }

        /// <summary>A board cell; its sprite is on the cell object itself.</summary>
        private static UnityEngine.Object BuildCell()
        {
            var go = Child(null, "Cell", 0f, 0f);
            var cell = go.AddComponent<Cell>();
            cell.Sprite = go.AddComponent<tk2dSprite>();
            cell.Sprite.SetSprite("Cell");
            return go;
        }

        /// <summary>A target counter: the target's shape as a 3 x 3 tile mesh and a counter label below it.</summary>
        private static UnityEngine.Object BuildTargetCounter()
        {
            var view = Child(null, "TargetCounter", 0f, 0f).AddComponent<TargetView>();
            view.Counter = Label(view.transform, "Counter", "0", 0f, -45f, 36);

            var icon = Child(view.transform, "Icon", 0f, 10f).AddComponent<TileMesh>();
            icon.Renderer = icon.gameObject.AddComponent<MeshRenderer>();
            icon.Filter = icon.gameObject.AddComponent<MeshFilter>();
            icon.AtlasData = icon.gameObject.AddComponent<tk2dSpriteCollectionData>();
            icon.Material = new Material();
            icon.Segments = 3;
            icon.SegmentSize = 16;
            icon.FilledSpriteName = "TileFilled";
            icon.EmptySpriteName = "TileEmpty";
            view.Icon = icon;
            return view.gameObject;
        }

        /// <summary>The falling bonus: a tappable parachute with a shadow.</summary>
        private static UnityEngine.Object BuildBonusDrop()
        {
            var go = Child(null, "BonusDrop", 0f, 0f);
            var drop = go.AddComponent<BonusDrop>();
            Sprite<tk2dSprite>(go.transform, "Parachute", "Parachute", 0f, 0f);
            drop.Shadow = Sprite<tk2dSprite>(go.transform, "Shadow", "ParachuteShadow", 0f, -30f, 1f).transform;
            go.AddComponent<BoxCollider2D>().size = new Vector2(120f, 160f);
            drop.Tap = go.AddComponent<TapGesture>();
            return go;
        }

        /// <summary>A figure assembled from Block placeholders at the given [x, y] cells.</summary>
        private static UnityEngine.Object BuildFigure(string name, int[] cells)
        {
            var figure = Child(null, name, 0f, 0f).AddComponent<Figure>();
            var blocks = new Block[Figure.N, Figure.N];
            for (int i = 0; i + 1 < cells.Length; i += 2)
            {
                var block = BuildBlock();
                block.name = string.Format("Block [{0}, {1}]", cells[i], cells[i + 1]);
                blocks[cells[i], cells[i + 1]] = block;
            }
            figure.AssembleFromBlocks(blocks);
            return figure.gameObject;
        }

        /// <summary>
        /// Every "Audio/..." path the code loads: the const strings of SFX and BGM, and the paths it
        /// builds (click and placement variants, dialog open and close).
        /// </summary>
        private static IEnumerable<string> AudioPaths()
        {
            foreach (var type in new[] { typeof(SFX), typeof(BGM) })
            {
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.IsLiteral && field.FieldType == typeof(string))
                    {
                        yield return (string)field.GetRawConstantValue();
                    }
                }
            }
            for (int i = 0; i < 3; i++)
            {
                yield return "Audio/SFX/click_" + i;
                yield return "Audio/SFX/tile_onto_field_" + i;
            }
            yield return "Audio/SFX/window_appear";
            yield return "Audio/SFX/window_disappear";
        }

        /// <summary>A silent clip named after the last part of its path.</summary>
        private static UnityEngine.Object SilentClip(string path)
        {
            return AudioClip.Create(path.Substring(path.LastIndexOf('/') + 1), 4410, 1, 44100, false);
        }
    }
}
