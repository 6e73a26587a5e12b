/*
 * Builds 256-entry colour lookup tables for WPF indexed bitmaps, in two variants that differ only
 * in their first 42 entries. Each table is a 252-step ramp running red, orange, yellow, green,
 * cyan, blue and then light blue, followed by four background entries. The background entries are
 * either near-white or fully transparent. The colour lists are created lazily on first access and
 * cached in static fields, and the public properties wrap them as BitmapPalette objects in
 * reversed order. The reversed order puts the background entries at indices 0 to 3 and the red end
 * at index 255.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data.OleDb;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Visifire.Charts;
using System.Windows.Markup;
using tcs.enums;
using System.Windows.Threading;
#endregion

namespace GaitPlate
{
    public static class PaletteFactory
    {
        /// <summary>
        /// Lazily filled caches: the four lists are kept in build order, and the two BitmapPalette
        /// fields hold the reversed, white-background variants.
        /// </summary>
        static List<System.Windows.Media.Color> _modernColorPalette;
        static List<System.Windows.Media.Color> _modernTransparentColorList;
        static List<System.Windows.Media.Color> _oldColorList;
        static List<System.Windows.Media.Color> _oldTransparentColorList;
        static BitmapPalette _transparentModernBitmapPalette;
        static BitmapPalette _transparentOldBitmapPalette;

        /// <summary>
        /// Appends four slightly different near-white entries to the passed list itself and returns
        /// that same list, bringing a 252-colour ramp up to 256. CreateTransparentBitmapPalette
        /// looks up these exact RGB values, so changing them here breaks that lookup.
        /// </summary>
        private static List<System.Windows.Media.Color> AddStandardBackgroundColors(List<System.Windows.Media.Color> source)
        {
            source.Add(System.Windows.Media.Color.FromRgb(243, 246, 238));
            source.Add(System.Windows.Media.Color.FromRgb(243, 246, 236));
            source.Add(System.Windows.Media.Color.FromRgb(243, 246, 234));
            source.Add(System.Windows.Media.Color.FromRgb(243, 246, 232));
            return source;
        }

        /// <summary>
        /// Appends four identical fully transparent entries (alpha 0) in place of the near-white
        /// ones, so the palette still has 256 entries.
        /// </summary>
        private static List<System.Windows.Media.Color> AddTransparentBackgroundColors(List<System.Windows.Media.Color> source)
        {
            source.Add(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            source.Add(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            source.Add(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            source.Add(System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            return source;
        }

        /// <summary>
        /// Six ramps add 42+42+42+52+32+42 = 252 colours, and the four background entries make the
        /// 256 an 8-bit palette holds.
        /// </summary>
        private static List<System.Windows.Media.Color> CreateModernColorPalette(bool transparent)
        {
            List<System.Windows.Media.Color> colorpallete = new List<System.Windows.Media.Color>();
            // Counting down gives dark red rising to full red: red is 173 at i=41 and 255 at i=0.
            for (int i = 41; i >= 0; i--)
            {
                colorpallete.Add(System.Windows.Media.Color.FromRgb((byte)(255 - 2 * i), (byte)(0), (byte)(0)));            
            }
            // Red stays at 255 while green climbs from 128 to 251 in steps of 3, giving orange
            // towards yellow.
            for (int i = 0; i < 42; i++)
            {
                colorpallete.Add(System.Windows.Media.Color.FromRgb((byte)(255), (byte)(128 + 3 * i), (byte)(0)));
            }
            // Red falls from 246 to 0 (255-9-6*41) with green at 255, giving yellow to green
            // without repeating the pure yellow of the previous ramp.
            for (int i = 0; i < 42; i++)
            {
                colorpallete.Add(System.Windows.Media.Color.FromRgb((byte)(255 - 6 * i - 9), (byte)(255), (byte)(0))); 
            }
            // Blue rises as 6*i+9. It reaches 255 at i=41, and Math.Min holds the last 11 steps at
            // 255 so the byte cast cannot wrap.
            for (int i = 0; i < 52; i++)//52
            {
                 colorpallete.Add(System.Windows.Media.Color.FromRgb((byte)(0), (byte)(255), (byte)Math.Min(6 * i + 9, 255))); 
            }
            // Green falls from 246 to 60 with blue at 255, moving from cyan towards blue.
            for (int i = 0; i < 32; i++)//32
            {
                colorpallete.Add(System.Windows.Media.Color.FromRgb((byte)(0), (byte)(255 - 6 * i - 9), (byte)(255)));
            }
            // Red rises from 38 to 243 and green from 46 to 251, while blue eases from 255 to 214,
            // fading blue towards a pale tint.
            for (int i = 0; i < 42; i++)
            {
                 colorpallete.Add(System.Windows.Media.Color.FromRgb((byte)(5 * (i + 7) + 3), (byte)(5 * (i + 9) + 1), (byte)(255 - i)));
            }
            colorpallete = transparent ? AddTransparentBackgroundColors(colorpallete) : AddStandardBackgroundColors(colorpallete);
            return colorpallete;
        }

        /// <summary>
        /// Built once on first read; later reads return the same cached list.
        /// </summary>
        private static List<System.Windows.Media.Color> ModernColorPalette
        {
            get { return _modernColorPalette ?? (_modernColorPalette = CreateModernColorPalette(false)); }
        }

        public static BitmapPalette ModernReversedPalette
        {
            get
            {
                // The indexed Select reads the list back to front, so entry i is the source entry
                // Count-1-i. Each call creates a new BitmapPalette; only the two
                // Transparent*BitmapPalette properties cache theirs.
                List<System.Windows.Media.Color> colors = ModernColorPalette.Select((t, i) => ModernColorPalette[ModernColorPalette.Count - i - 1]).ToList();
                        BitmapPalette palette = new BitmapPalette(colors);
                        return palette;
            }
        }

        /// <summary>
        /// Separate cache from ModernColorPalette, because the two lists differ in their last four
        /// entries.
        /// </summary>
        private static List<System.Windows.Media.Color> ModernTransparentColorList
        {
            get { return _modernTransparentColorList ?? (_modernTransparentColorList = CreateModernColorPalette(true)); }
        }

        public static BitmapPalette ModernReversedTransparentPalette
        {
            get
            {
                List<System.Windows.Media.Color> colors = ModernTransparentColorList.Select((t, i) => ModernTransparentColorList[ModernTransparentColorList.Count - i - 1]).ToList();
                        BitmapPalette palette = new BitmapPalette(colors);
                        return palette;
            }
        }

        /// <summary>
        /// Same layout as CreateModernColorPalette except the first ramp: red stays at 255 while
        /// green climbs 0 to 82. That first ramp ends at green 82 and the next starts at 128, so it
        /// jumps in green there.
        /// </summary>
        private static List<System.Windows.Media.Color> CreateOldColorList(bool transparent)
        {
            List<System.Windows.Media.Color> oldClut = new List<System.Windows.Media.Color>() ;
            for (int i = 0; i < 42; i++)
            {
                oldClut.Add(System.Windows.Media.Color.FromRgb((byte)(255), (byte)(i * 2), (byte)(0)));
            }
            for (int i = 0; i < 42; i++)
            {
                oldClut.Add(System.Windows.Media.Color.FromRgb((byte)(255), (byte)(128 + 3 * i), (byte)(0)));
            }
            for (int i = 0; i < 42; i++)
            {
                oldClut.Add(System.Windows.Media.Color.FromRgb((byte)(255 - 6 * i - 9), (byte)(255), (byte)(0)));
            }
            for (int i = 0; i < 52; i++)//52
            {
                oldClut.Add(System.Windows.Media.Color.FromRgb((byte)(0), (byte)(255), (byte)Math.Min(6 * i + 9, 255)));
            }
            for (int i = 0; i < 32; i++)//32
            {
                oldClut.Add(System.Windows.Media.Color.FromRgb((byte)(0), (byte)(255 - 6 * i - 9), (byte)(255)));
            }
            for (int i = 0; i < 42; i++)
            {
                oldClut.Add(System.Windows.Media.Color.FromRgb((byte)(5 * (i + 7) + 3), (byte)(5 * (i + 9) + 1), (byte)(255 - i)));
            }
            // The background entries are applied last, so they sit at the end of the list and land
            // at indices 0 to 3 once reversed.
            oldClut = transparent ? AddTransparentBackgroundColors(oldClut) : AddStandardBackgroundColors(oldClut);
            return oldClut;
        }

        private static List<System.Windows.Media.Color> OldColorList
        {
            get { return _oldColorList ?? (_oldColorList = CreateOldColorList(false)); }
        }

        public static BitmapPalette OldReversedPalette
        {
            get
            {
                List<System.Windows.Media.Color> colors = OldColorList.Select((t, i) => OldColorList[OldColorList.Count - i - 1]).ToList();
                        BitmapPalette palette = new BitmapPalette(colors);
                        return palette;
            }
        }

        private static List<System.Windows.Media.Color> OldTransparentColorList
        {
            get { return _oldTransparentColorList ?? (_oldTransparentColorList = CreateOldColorList(true)); }
        }

        public static BitmapPalette OldReversedTransparentPalette
        {
            get
            {
                List<System.Windows.Media.Color> colors = OldTransparentColorList.Select((t, i) => OldTransparentColorList[OldTransparentColorList.Count - i - 1]).ToList();
                        BitmapPalette palette = new BitmapPalette(colors);
                        return palette;
            }
        }

        /// <summary>
        /// Expects a list built with the near-white background entries. IndexOf returns -1 for a
        /// colour that is absent, and the indexer then throws ArgumentOutOfRangeException, so it
        /// fails on the transparent lists.
        /// </summary>
        private static BitmapPalette CreateTransparentBitmapPalette(List<System.Windows.Media.Color> colorpallete)
        {
            // ToList produces a new reversed list, so the replacements below do not alter the
            // cached source list.
            List<System.Windows.Media.Color> colors = colorpallete.Select((t, i) => colorpallete[colorpallete.Count - i - 1]).ToList();
                        // Each near-white background entry is replaced by opaque white. After
                        // reversal they sit at indices 0 to 3, so pixels with those indices render
                        // white.
                        colors[colors.IndexOf(System.Windows.Media.Color.FromRgb(243, 246, 238))] = System.Windows.Media.Colors.White;
                        colors[colors.IndexOf(System.Windows.Media.Color.FromRgb(243, 246, 236))] = System.Windows.Media.Colors.White;
                        colors[colors.IndexOf(System.Windows.Media.Color.FromRgb(243, 246, 234))] = System.Windows.Media.Colors.White;
                        colors[colors.IndexOf(System.Windows.Media.Color.FromRgb(243, 246, 232))] = System.Windows.Media.Colors.White;
                        BitmapPalette palette = new BitmapPalette(colors);
                        return palette;
        }

        /// <summary>
        /// Cached after first use, unlike ModernReversedPalette. It is built from the near-white
        /// list, not from ModernTransparentColorList.
        /// </summary>
        public static BitmapPalette TransparentModernBitmapPalette {
            get { return _transparentModernBitmapPalette ?? (_transparentModernBitmapPalette = CreateTransparentBitmapPalette(ModernColorPalette)); }
        }

        /// <summary>
        /// Same as TransparentModernBitmapPalette, but built from the old list whose first ramp
        /// runs from red to orange.
        /// </summary>
        public static BitmapPalette TransparentOldBitmapPalette {
            get { return _transparentOldBitmapPalette ?? (_transparentOldBitmapPalette = CreateTransparentBitmapPalette(OldColorList)); }
        }
    }
}
