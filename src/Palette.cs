/*
 * Shared colour constants built from 0–255 channel values divided by 255f, which maps them into
 * Unity's 0–1 range; colours given three arguments are fully opaque.
 */
using UnityEngine;

public static class Palette
{
    /// <summary>
    /// White with zero alpha, so it draws fully transparent.
    /// </summary>
    public static readonly Color WhiteTransparent = new Color(255 / 255f, 255 / 255f, 255 / 255f, 0);

    /// <summary>
    /// Each of the seven hues below comes as a base shade and a darker shade.
    /// </summary>
    public static readonly Color Green = new Color(35 / 255f, 240 / 255f, 93 / 255f);
    public static readonly Color DarkGreen = new Color(41 / 255f, 201 / 255f, 71 / 255f);
    public static readonly Color Yellow = new Color(255 / 255f, 247 / 255f, 19 / 255f);
    public static readonly Color DarkYellow = new Color(255 / 255f, 178 / 255f, 30 / 255f);
    public static readonly Color Blue = new Color(33 / 255f, 69 / 255f, 251 / 255f);
    public static readonly Color DarkBlue = new Color(21 / 255f, 47 / 255f, 202 / 255f);
    public static readonly Color Red = new Color(255 / 255f, 53 / 255f, 115 / 255f);
    public static readonly Color DarkRed = new Color(219 / 255f, 25 / 255f, 98 / 255f);
    public static readonly Color Cyan = new Color(29 / 255f, 210 / 255f, 221 / 255f);
    public static readonly Color DarkCyan = new Color(16 / 255f, 166 / 255f, 209 / 255f);
    public static readonly Color Purple = new Color(192 / 255f, 56 / 255f, 231 / 255f);
    public static readonly Color DarkPurple = new Color(142 / 255f, 52 / 255f, 193 / 255f);
    public static readonly Color Orange = new Color(255 / 255f, 113 / 255f, 64 / 255f);
    public static readonly Color DarkOrange = new Color(229 / 255f, 83 / 255f, 39 / 255f);

    /// <summary>
    /// The two Cleaner-prefixed colours are a dark blue and a light grey-blue.
    /// </summary>
    public static readonly Color CleanerDarkBlue = new Color(37 / 255f, 53 / 255f, 136 / 255f);
    public static readonly Color CleanerLightGray = new Color(174 / 255f, 203 / 255f, 221 / 255f);

    /// <summary>
    /// Two light neutral tones, followed by an opaque dark Night colour.
    /// </summary>
    public static readonly Color LightGray = new Color(239 / 255f, 252 / 255f, 251 / 255f);
    public static readonly Color Gray = new Color(222 / 255f, 238 / 255f, 249 / 255f);
    public static readonly Color Night = new Color(44 / 255f, 52 / 255f, 62 / 255f);

    /// <summary>
    /// Unlike Night above, these two night shades have half alpha.
    /// </summary>
    public static readonly Color LightNight = new Color(50 / 255f, 61 / 255f, 74 / 255f, 0.5f);
    public static readonly Color DarkNight = new Color(30 / 255f, 41 / 255f, 55 / 255f, 0.5f);

    /// <summary>
    /// Green and red each get four highlight variants; a channel written as 1 or 1f equals
    /// 255/255f.
    /// </summary>
    public static readonly Color GreenHL = new Color(116 / 255f, 1, 155 / 255f);
    public static readonly Color GreenDarkHL = new Color(98 / 255f, 243 / 255f, 125 / 255f);
    public static readonly Color GreenNightHL = new Color(103 / 255f, 217 / 255f, 124 / 255f);
    public static readonly Color GreenDarkNightHL = new Color(30 / 255f, 179 / 255f, 72 / 255f);

    public static readonly Color RedHL = new Color(1f, 125 / 255f, 125 / 255f);
    public static readonly Color RedDarkHL = new Color(228 / 255f, 112 / 255f, 112 / 255f);
    public static readonly Color RedNightHL = new Color(213 / 255f, 88 / 255f, 88 / 255f);
    public static readonly Color RedDarkNightHL = new Color(185 / 255f, 70 / 255f, 70 / 255f);

    /// <summary>
    /// Counter text colour: no red or green, a dim blue channel and full alpha.
    /// </summary>
    public static readonly Color CountersText = new Color(0, 0, 65 / 255f, 1);
}
