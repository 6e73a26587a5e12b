/*
 * Builds 256-entry color palettes for WPF bitmaps: a 252-color gradient from red through yellow,
 * green and cyan to light blue, then four background entries. There are two variants, modern and
 * old, which differ only in their first 42 colors. Each color list is built once on first use and
 * kept in a static field. The public properties wrap a reversed copy in a BitmapPalette, so index
 * 0 holds a background entry and the gradient starts from its blue end. The reversed palettes are
 * rebuilt on every access, while the two white-background palettes are cached after their first
 * use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Data {
	public static class PaletteFactory {

		#region backing fields

		private static List<Color> _modernColorPalette;

		#endregion

		#region private methods

		/// <summary>
		/// Appends four near-white colors that differ only in blue; they land at indices 252 to
		/// 255, and CreateTransparentBitmapPalette finds them again by exact value.
		/// </summary>
		private static List<Color> AddStandardBackgroundColors(List<Color> source) {
			source.Add(Color.FromRgb(243, 246, 238));
			source.Add(Color.FromRgb(243, 246, 236));
			source.Add(Color.FromRgb(243, 246, 234));
			source.Add(Color.FromRgb(243, 246, 232));
			return source;
		}

		/// <summary>
		/// Appends four fully transparent entries in the same slots as the standard background,
		/// which keeps the palette at 256 colors.
		/// </summary>
		private static List<Color> AddTransparentBackgroundColors(List<Color> source) {
			source.Add(Color.FromArgb(0, 0, 0, 0));
			source.Add(Color.FromArgb(0, 0, 0, 0));
			source.Add(Color.FromArgb(0, 0, 0, 0));
			source.Add(Color.FromArgb(0, 0, 0, 0));
			return source;
		}

		/// <summary>
		/// The block sizes 42+42+42+52+32+42 give 252 gradient colors, and the four background
		/// entries bring the list to 256, the most a BitmapPalette accepts.
		/// </summary>
		private static List<Color> CreateModernColorPalette(bool transparent) {
			List<Color> colors = new List<Color>();

			// Counts down, so red rises from 173 (n=41) to 255 (n=0) and the palette starts dark.
			for (int n = 41; n >= 0; n--) {
				colors.Add(Color.FromRgb((byte)(255 - 2 * n), 0, 0));
			}

			for (int n = 0; n < 42; n++) {
				colors.Add(Color.FromRgb(255, (byte)(128 + 3 * n), 0));
			}

			for (int n = 0; n < 42; n++) {
				// Red falls from 246 to 0 at n=41 while green stays full, running from yellow to
				// green.
				colors.Add(Color.FromRgb((byte)(255 - 6 * n - 9), 255, 0));
			}

			for (int n = 0; n < 52; n++) {
				// Blue reaches 255 at n=41, so Math.Min turns the last 11 entries into the same
				// cyan instead of letting the byte cast wrap.
				colors.Add(Color.FromRgb(0, 255, (byte)Math.Min(255, 6 * n + 9)));
			}

			for (int n = 0; n < 32; n++) {
				// Green falls from 246 to 60 at n=31 while blue stays full.
				colors.Add(Color.FromRgb(0, (byte)(255 - 6 * n - 9), 255));
			}

			for (int n = 0; n < 42; n++) {
				// Ends with a light blue ramp that runs from (38, 46, 255) at n=0 to (243, 251,
				// 214) at n=41.
				colors.Add(Color.FromRgb((byte)(5 * (n + 7) + 3), (byte)(5 * (n + 9) + 1), (byte)(255 - n)));
			}
			colors = transparent ? AddTransparentBackgroundColors(colors) : AddStandardBackgroundColors(colors);
			return colors;
		}

		private static List<Color> ModernColorPalette => _modernColorPalette ?? (_modernColorPalette = CreateModernColorPalette(false));

		public static BitmapPalette ModernReversedPalette {
			get {
				List<Color> colors = ModernColorPalette;
				// The indexed Select builds a reversed copy and leaves the cached list in build
				// order for the other properties that share it.
				return new BitmapPalette(colors.Select((t, i) => colors[colors.Count - i - 1]).ToList());
			}
		}

		private static List<Color> _modernTransparentColorList;

		private static List<Color> ModernTransparentColorList => _modernTransparentColorList ?? (_modernTransparentColorList = CreateModernColorPalette(true));

		public static BitmapPalette ModernReversedTransparentPalette {
			get {
				List<Color> colors = ModernTransparentColorList;
				return new BitmapPalette(colors.Select((t, i) => colors[colors.Count - i - 1]).ToList());
			}
		}

		private static List<Color> _oldColorList;

		private static List<Color> CreateOldColorList(bool transparent) {
			List<Color> colors = new List<Color>();

			for (int n = 0; n < 42; n++) {
				// This is the only block that differs from the modern list: at full red, green
				// climbs from 0 to 82.
				colors.Add(Color.FromRgb(255, (byte)(n * 2), 0));
			}

			for (int n = 0; n < 42; n++) {
				colors.Add(Color.FromRgb(255, (byte)(128 + 3 * n), 0));
			}

			for (int n = 0; n < 42; n++) {
				colors.Add(Color.FromRgb((byte)(255 - 6 * n - 9), 255, 0));
			}

			for (int n = 0; n < 52; n++) {
				colors.Add(Color.FromRgb(0, 255, (byte)Math.Min(255, 6 * n + 9)));
			}

			for (int n = 0; n < 32; n++) {
				colors.Add(Color.FromRgb(0, (byte)(255 - 6 * n - 9), 255));
			}

			for (int n = 0; n < 42; n++) {
				colors.Add(Color.FromRgb((byte)(5 * (n + 7) + 3), (byte)(5 * (n + 9) + 1), (byte)(255 - n)));
			}
			colors = transparent ? AddTransparentBackgroundColors(colors) : AddStandardBackgroundColors(colors);
			return colors;
		}

		private static List<Color> OldColorList => _oldColorList ?? (_oldColorList = CreateOldColorList(false));

		public static BitmapPalette OldReversedPalette {
			get {
				List<Color> colors = OldColorList;
				return new BitmapPalette(colors.Select((t, i) => colors[colors.Count - i - 1]).ToList());
			}
		}

		private static List<Color> _oldTransparentColorList;

		private static List<Color> OldTransparentColorList => _oldTransparentColorList ?? (_oldTransparentColorList = CreateOldColorList(true));

		public static BitmapPalette OldReversedTransparentPalette {
			get {
				List<Color> colors = OldTransparentColorList;
				return new BitmapPalette(colors.Select((t, i) => colors[colors.Count - i - 1]).ToList());
			}
		}
		#endregion

		#region transparent palette
		private static BitmapPalette _transparentModernBitmapPalette;

		private static BitmapPalette CreateTransparentBitmapPalette(List<Color> colorpallete) {
			List<Color> colors = colorpallete;
			// Reversing into a new list means the writes below leave the shared cached list
			// unchanged.
			colors = colors.Select((t, i) => colors[colors.Count - i - 1]).ToList();

			// Finds each background color by exact value and replaces it with opaque white. No
			// gradient color matches these values, so the lookups land on slots 0 to 3; if a color
			// were absent, IndexOf would return -1 and the indexer would throw.
			colors[colors.IndexOf(Color.FromRgb(243, 246, 238))] = Colors.White;
			colors[colors.IndexOf(Color.FromRgb(243, 246, 236))] = Colors.White;
			colors[colors.IndexOf(Color.FromRgb(243, 246, 234))] = Colors.White;
			colors[colors.IndexOf(Color.FromRgb(243, 246, 232))] = Colors.White;

			return new BitmapPalette(colors);
		}

		public static BitmapPalette TransparentModernBitmapPalette {
			get { return _transparentModernBitmapPalette ?? (_transparentModernBitmapPalette = CreateTransparentBitmapPalette(ModernColorPalette)); }
		}

		private static BitmapPalette _transparentOldBitmapPalette;

		public static BitmapPalette TransparentOldBitmapPalette {
			get { return _transparentOldBitmapPalette ?? (_transparentOldBitmapPalette = CreateTransparentBitmapPalette(OldColorList)); }
		}

		#endregion
	}
}
