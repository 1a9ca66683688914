/*
 * Immutable snapshot of one frame's detections: image size, text blocks and barcodes, each with
 * four corner points. The constructor copies the sequences into arrays. The array constructors of
 * TextBlock and Barcode take the first four corners and throw IndexOutOfRangeException when fewer
 * are given.
 */
using System.Collections.Generic;
using System.Linq;

namespace Camera2View.Droid;

public class DetectorViewResult {
	public readonly int CameraWidth;
	public readonly int CameraHeight;
	public readonly TextBlock[] TextBlocks;
	public readonly Barcode[] Barcodes;

	public DetectorViewResult(int cameraWidth, int cameraHeight, IEnumerable<TextBlock> textBlocks, IEnumerable<Barcode> barcodes) {
		CameraWidth = cameraWidth;
		CameraHeight = cameraHeight;
		TextBlocks = textBlocks.ToArray();
		Barcodes = barcodes.ToArray();
	}

	public class TextBlock {
		public readonly string Text;
		/// <summary>
		/// Corners are kept in the order the detector reported them.
		/// </summary>
		public readonly (int, int) P1;
		public readonly (int, int) P2;
		public readonly (int, int) P3;
		public readonly (int, int) P4;

		public TextBlock(string text, (int, int) p1, (int, int) p2, (int, int) p3, (int, int) p4) {
			Text = text;
			P1 = p1;
			P2 = p2;
			P3 = p3;
			P4 = p4;
		}

		public TextBlock(string text, (int, int)[] corners) : this(text, corners[0], corners[1], corners[2], corners[3]) {
		}
	}
	public class Barcode {
		public readonly string Value;
		public readonly (int, int) P1;
		public readonly (int, int) P2;
		public readonly (int, int) P3;
		public readonly (int, int) P4;

		public Barcode(string value, (int, int) p1, (int, int) p2, (int, int) p3, (int, int) p4) {
			Value = value;
			P1 = p1;
			P2 = p2;
			P3 = p3;
			P4 = p4;
		}

		public Barcode(string value, (int, int)[] corners) : this(value, corners[0], corners[1], corners[2], corners[3]) {
		}
	}
}
