// What the scene is made of: objects, UI parts and blank placeholder art, made the way the editor
// would leave them. Parts that a component's field refers to are named after that field.
using System;
using System.Collections;
using System.Collections.Generic;
using GameSound;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    internal static class Make
    {
        private static readonly Dictionary<string, Sprite> s_sprites = new Dictionary<string, Sprite>();

        /// <summary>A blank placeholder sprite, one per use.</summary>
        public static Sprite Sprite(string name)
        {
            if (!s_sprites.TryGetValue(name, out var sprite) || !sprite)
                s_sprites[name] = sprite = new Sprite(name, 64, 64);
            return sprite;
        }

        public static AudioMixerGroup Master;

        /// <summary>A sound: a blank placeholder clip of that length, played through the master group.</summary>
        public static AudioModel Sound(string name, float length, bool loop = false)
        {
            var model = ScriptableObject.CreateInstance<AudioModel>();
            model.name = name;
            model.clip = new AudioClip(name, length);
            model.isLoop = loop;
            model.output = Master;
            return model;
        }

        public static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        public static GameObject Go(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>A UI object: a RectTransform at that place, of that size.</summary>
        public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float width = 0, float height = 0)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rect = (RectTransform)go.transform;
            rect.SetParent(parent, false);
            rect.localPosition = new Vector3(x, y, 0);
            rect.sizeDelta = new Vector2(width, height);
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

        public static GameObject Closed(this GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        public static TextMeshProUGUI Text(Transform parent, string name, string text = "", float x = 0, float y = 0)
        {
            var t = Ui(name, parent, x, y).Add<TextMeshProUGUI>();
            t.text = text;
            t.raycastTarget = false;
            return t;
        }

        /// <summary>A picture; it lets the pointer through, as decorations do.</summary>
        public static Image Image(Transform parent, string name, string sprite = null, float x = 0, float y = 0, float width = 0, float height = 0)
        {
            var image = Ui(name, parent, x, y, width, height).Add<Image>();
            image.raycastTarget = false;
            if (sprite != null)
                image.sprite = Sprite(sprite);
            return image;
        }

        /// <summary>A button with its graphic and, when given, a caption in a child named Text.</summary>
        public static Button Button(Transform parent, string name, string caption = null, float x = 0, float y = 0)
        {
            var go = Ui(name, parent, x, y);
            var button = go.Add<Button>();
            button.targetGraphic = go.Add<Image>();
            if (caption != null)
                Text(go.transform, "Text", caption);
            return button;
        }

        /// <summary>A BaseWidget-style panel: its CanvasGroup shows it or, closed, hides it.</summary>
        public static T Widget<T>(Transform parent, string name, bool open = false, float x = 0, float y = 0) where T : Component
        {
            var go = Ui(name, parent, x, y);
            go.Add<CanvasGroup>().Show(open);
            return go.Add<T>();
        }

        public static CanvasGroup Show(this CanvasGroup group, bool open)
        {
            group.alpha = open ? 1 : 0;
            group.interactable = open;
            group.blocksRaycasts = open;
            return group;
        }

        public static CanvasGroup Group(Transform parent, string name, bool open = true, float x = 0, float y = 0) =>
            Ui(name, parent, x, y).Add<CanvasGroup>().Show(open);

        // The field-named parts: each is made under its owner (or the given parent) and set on the owner.

        public static TextMeshProUGUI Text(this Component owner, string field, string text = "", Transform parent = null) =>
            owner.Put(field, Text(parent ?? owner.transform, field, text));

        public static Image Image(this Component owner, string field, string sprite = null, Transform parent = null) =>
            owner.Put(field, Image(parent ?? owner.transform, field, sprite));

        public static Button Button(this Component owner, string field, string caption = null, Transform parent = null) =>
            owner.Put(field, Button(parent ?? owner.transform, field, caption));

        public static T Part<T>(this Component owner, string field, Transform parent = null) where T : Component
        {
            var under = parent ?? owner.transform;
            var go = under is RectTransform ? Ui(field, under) : Go(field, under);
            return owner.Put(field, typeof(Transform).IsAssignableFrom(typeof(T)) ? (T)(object)go.transform : go.Add<T>());
        }

        public static T Put<T>(this object owner, string field, T value)
        {
            owner.Set(field, value);
            return value;
        }

        /// <summary>Adds an element of the list field's own type, with those fields set.</summary>
        public static object AddItem(this object owner, string listField, params (string field, object value)[] values)
        {
            var list = owner.Get<IList>(listField);
            var item = Activator.CreateInstance(list.GetType().GetGenericArguments()[0], true);
            foreach (var (field, value) in values)
                item.Set(field, value);
            list.Add(item);
            return item;
        }

        /// <summary>A serializable class instance of the field's type, with those fields set.</summary>
        public static object SetItem(this object owner, string field, params (string field, object value)[] values)
        {
            var item = owner.Get(field);
            foreach (var (f, value) in values)
                item.Set(f, value);
            return item;
        }

        public static List<T> List<T>(params T[] items) => new List<T>(items);

        public static AnimationCurve Linear() => AnimationCurve.Linear(0, 0, 1, 1);

        public static void WireAll(this object source, string eventField, params (Object target, string method)[] targets)
        {
            foreach (var (target, method) in targets)
                source.Wire(eventField, target, method);
        }
    }
}
