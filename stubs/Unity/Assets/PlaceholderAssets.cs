// Stand-in for the Unity scene and prefab assets: registers the placeholder scenes and Resources with the engine.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Placeholders
{
    /// <summary>
    /// Placeholders for the scene and prefab files that Unity would load: for each scene and each
    /// Resources path the code loads, the objects and fields the code binds, with blank art and
    /// silent audio. Positions are in pixels (screen pixels = world units, origin at the bottom-left).
    /// </summary>
    public static partial class PlaceholderAssets
    {
        /// <summary>Screen size in pixels; scene roots sit at its centre.</summary>
        public const float ScreenWidth = 640f;
        public const float ScreenHeight = 1136f;

        /// <summary>Registers every placeholder scene and resource when the assembly loads.</summary>
        [ModuleInitializer]
        internal static void Register()
        {
            RegisterScenes();
            RegisterResources();
        }

        /// <summary>A new GameObject under parent at the local position (x, y, z).</summary>
        private static GameObject Child(Transform parent, string name, float x, float y, float z = 0f)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>A new GameObject with a RectTransform of the given size under parent.</summary>
        private static RectTransform RectChild(Transform parent, string name, float x, float y, float width, float height)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var rect = (RectTransform)go.transform;
            rect.localPosition = new Vector3(x, y, 0f);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        /// <summary>A blank tk2d sprite (T is tk2dSprite or tk2dSlicedSprite) showing spriteName.</summary>
        private static T Sprite<T>(Transform parent, string name, string spriteName, float x, float y, float z = 0f)
            where T : tk2dBaseSprite
        {
            var sprite = Child(parent, name, x, y, z).AddComponent<T>();
            sprite.SetSprite(spriteName);
            return sprite;
        }

        /// <summary>A text label.</summary>
        private static TextLabel Label(Transform parent, string name, string text, float x, float y, int fontSize = 40)
        {
            var label = Child(parent, name, x, y).AddComponent<TextLabel>();
            label.Text = text;
            label.FontSize = fontSize;
            return label;
        }

        /// <summary>A button of type T with a BoxCollider2D of the given size (its TapGesture comes from Button.Awake).</summary>
        private static T ButtonObject<T>(Transform parent, string name, float x, float y, float width, float height)
            where T : Button
        {
            var go = Child(parent, name, x, y);
            var button = go.AddComponent<T>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            return button;
        }

        /// <summary>
        /// A ClickButton (or subclass) with Bottom and Top sprites (Top at local y 8), sliced to the
        /// button's size when sliced is set; the caller adds Content.
        /// </summary>
        private static T ClickButtonFaces<T>(Transform parent, string name, float x, float y, float width, float height, bool sliced)
            where T : ClickButton
        {
            var button = ButtonObject<T>(parent, name, x, y, width, height);
            if (sliced)
            {
                var bottom = Sprite<tk2dSlicedSprite>(button.transform, "Bottom", "ButtonBottom", 0f, 0f, 0.1f);
                var top = Sprite<tk2dSlicedSprite>(button.transform, "Top", "ButtonTop", 0f, 8f);
                bottom.dimensions = new Vector2(width, height);
                top.dimensions = new Vector2(width, height);
                button.Bottom = bottom;
                button.Top = top;
            }
            else
            {
                button.Bottom = Sprite<tk2dSprite>(button.transform, "Bottom", "ButtonBottom", 0f, 0f, 0.1f);
                button.Top = Sprite<tk2dSprite>(button.transform, "Top", "ButtonTop", 0f, 8f);
            }
            return button;
        }

        /// <summary>A ClickButton (or subclass) whose Content is a TextLabel on its Top.</summary>
        private static T TextButton<T>(Transform parent, string name, string text, float x, float y, float width = 200f, float height = 100f, bool sliced = false)
            where T : ClickButton
        {
            var button = ClickButtonFaces<T>(parent, name, x, y, width, height, sliced);
            button.Content = Label(button.Top.transform, "Content", text, 0f, 0f, 36);
            return button;
        }

        /// <summary>A ClickButton (or subclass) whose Content is a tk2dSprite icon on its Top.</summary>
        private static T SpriteButton<T>(Transform parent, string name, string spriteName, float x, float y, float width = 100f, float height = 100f)
            where T : ClickButton
        {
            var button = ClickButtonFaces<T>(parent, name, x, y, width, height, false);
            button.Content = Sprite<tk2dSprite>(button.Top.transform, "Content", spriteName, 0f, 0f, -0.1f);
            return button;
        }

        /// <summary>An IconClickButton whose Icon shows spriteName (its pressed look is spriteName + "Pressed").</summary>
        private static IconClickButton IconButton(Transform parent, string name, string spriteName, float x, float y, float width = 100f, float height = 100f)
        {
            var button = ButtonObject<IconClickButton>(parent, name, x, y, width, height);
            button.Icon = Sprite<tk2dSprite>(button.transform, "Icon", spriteName, 0f, 0f);
            return button;
        }
    }
}
