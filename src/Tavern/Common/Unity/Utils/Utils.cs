/*
 * Static helpers for Unity scenes: orthographic camera sizing, clearing or tagging every object in
 * a hierarchy, picking a random enum value, shuffling a list, delayed actions as coroutines,
 * parsing characters into KeyCodes, reading a member name from a lambda, and changing the shader
 * and sorting of child renderers. The hierarchy helpers use
 * GetComponentsInChildren<Transform>(true), which includes the root and inactive children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using UnityEngine;
using Assets.Scripts.Common.Unity.Utils;

namespace Tavern.Common.Unity.Utils
{
    public static class Utils
    {
        public static void FitTheScreen(Camera camera) {
            int w = Screen.width;
            int h = Screen.height;
            // Orthographic size is half the view height. This formula keeps the visible width at
            // 28.44 world units at any resolution. Example: 1920x1080 gives about 8.0.
            float orthoSizeFull = (2844f / w * (h / 2f) / 100);
            camera.orthographicSize = orthoSizeFull; 
        }

        public static void ClearContainer(this Transform container)
        {
            // The children are copied into a list first, so destroying them does not disturb the
            // enumeration. Destroy is deferred, so they remain until the end of the frame.
            List<GameObject> children = container.Cast<Transform>().Select(child => child.gameObject).ToList();
            children.ForEach(o => { UnityEngine.Object.Destroy(o.gameObject); });
        }

        public static T RandomEnumValue<T>() {
            System.Random random = new System.Random();

            // Orders the values by random keys and takes the first. An enum with no values yields
            // default(T).
            return Enum.GetValues(typeof(T)).Cast<T>().OrderBy(x => random.Next()).FirstOrDefault();
        }

        public static List<T> RandomizeList<T>(List<T> list) {
            List<int> randomList = new List<int>();

            int count = list.Count;

            System.Random random = new System.Random();

            // Draws indices until each of 0..count-1 has appeared once, giving a random
            // permutation. The input list is left unchanged, and an empty list returns an empty
            // one.
            while (randomList.Count < count) {
                int randomN = random.Next(count);

                if (!randomList.Contains(randomN)) {
                    randomList.Add(randomN);
                }
            }

            List<T> result = new List<T>();
            for (int i = 0; i < count; i++) {
                result.Add(list[randomList[i]]);
            }

            return result;
        }

        /// <summary>
        /// Both coroutines must be started with StartCoroutine. This one runs the action after the
        /// current frame finishes rendering.
        /// </summary>
        public static IEnumerator FramedMethod(Action method)
        {
            yield return new WaitForEndOfFrame();

            method.Invoke();
        }

        public static IEnumerator SecondsMethod(float seconds, Action method)
        {
            // WaitForSeconds uses scaled time, so a timeScale of zero holds the action back.
            yield return new WaitForSeconds(seconds);

            method.Invoke();
        }

        public static List<KeyCode> GetKeyCodesFromString(string str) {
            List<char> characters = str.ToList().ConvertAll(char.ToUpper);
            List<KeyCode> keycodes = new List<KeyCode>();

            for (int i = 0; i < characters.Count(); i++) {
                // Each upper-cased character is parsed as a KeyCode name. Example: "a1" gives
                // KeyCode.A plus (KeyCode)1, because Enum.Parse reads a digit as a numeric value.
                // Any other non-name character throws.
                keycodes.Add((KeyCode)Enum.Parse(typeof(KeyCode), characters[i].ToString(CultureInfo.InvariantCulture)));
            }

            return keycodes;
        }

        public static void SetStaticRecursively(this GameObject go)
        {
            if (go == null)
            {
                return;
            }

            foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.isStatic = true;
            }
        }

        public static void SetLayerRecursively(this GameObject go, int layerNumber) {
            if (go == null) {
                return;
            }

            foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) {
                trans.gameObject.layer = layerNumber;
            }
        }

        public static string GetVariableName<T>(Expression<Func<T>> expr)
        {
            // The lambda body must be a plain member access, such as () => someField, or the cast
            // throws. The result is the member's name, for example "someField".
            var body = ((MemberExpression)expr.Body);

            return body.Member.Name;
        }

        static readonly Shader SelfIllumShader = null;
        public static void ReAttachSelfIllumShader(GameObject go) {
            foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) {
                // Only objects with a renderer on the "Ignore Raycast" layer are changed. Reading
                // .material gives each renderer its own material instance.
                if (trans.gameObject.GetComponent<Renderer>() != null
                    && trans.gameObject.layer == LayerMask.NameToLayer("Ignore Raycast")) {
                    trans.gameObject.GetComponent<Renderer>().material.shader = SelfIllumShader ?? Shader.Find("Self-Illumin/Diffuse");
                }
            }
        }

        public static void SetSortingPropsToChilders(string sortingLayer, int sortingOrder, GameObject objGO) {
            foreach (Transform trans in objGO.GetComponentsInChildren<Transform>(true)) {
                // The catch skips children that have no Renderer, and also swallows any other
                // exception raised while setting these properties.
                try {
                    trans.gameObject.GetComponent<Renderer>().sortingLayerName = sortingLayer;
                    trans.gameObject.GetComponent<Renderer>().sortingOrder = sortingOrder;
                }
                catch (Exception) {}
            }
        }
    }
}
