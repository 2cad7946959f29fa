/*
 * Serializable bundle of arrays: user strings, multiline story text, sprite-colour pairs and
 * FacePos flags.
 */
using System;
using Util;
using UnityEngine;
using UnityEngine.UI;
using Util.UI.Text.TextController;
using Util.UI.Image;

[Serializable]
public struct TextArray {
    public string[] user;
    [Multiline]
    public string[] story;
    public SpriteColor[] Sprites;
    public bool[] FacePos;
}
