/*
 * Holds the data of one scan: a flat square sensor grid in MainBuffer, per-frame and pressure
 * buffers, centre-of-pressure data, zone maps and scan settings, mostly as plain get/set
 * properties over private fields. The copy constructor goes through Clone, which copies public
 * settable properties by reflection. The PaletteMode and ScanTypeId setters both recompute Divider
 * from the pair they share. The COP and rectangle methods scale grid offsets by 3 and add 2, while
 * ZoneRegionBuffer and FindExtremePoints read ZoneBuffer, so callers must fill FootLocation and
 * ZoneBuffer first. Dispose empties the buffers and restores several field defaults.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using welvario.logger;
using Data.Enum;

namespace Data
{
	[Serializable]
	public class GaitScanData
	{

		#region "variables and constants"

		private List<Point> _COPPoints;
		private Point _M2Point, _H4Point;
		/// <summary>
		/// Allocated at construction as NUMBER_OF_SENSORS × NUMBER_OF_SENSORS values; Dispose sets
		/// it to null and nothing here reallocates it.
		/// </summary>
		private float[] _MainBuffer = new float[TcsConstants.NUMBER_OF_SENSORS * TcsConstants.NUMBER_OF_SENSORS];
		private List<float>[] _FramesBuffer;
		private List<float> _MaxBuffer = new List<float>();
		private List<float> _COPBuffer;
		private List<float>[] _LocalPressure;
		private List<float>[] _MELRORELPressure;
		private List<float> _ZoneBuffer = new List<float>();
		private List<float> _PressureBuffer;
		private float _MaximumPressure, _AcquisitionTime;
		private int _ProtocolId;
		private int _StartIndex;
		private int _EndIndex;
		/// <summary>
		/// -1 is the starting store id, and Dispose puts it back.
		/// </summary>
		private int _StoreId = -1;
		/// <summary>
		/// _NumberOfFrames starts at 300 and Dispose restores 300.
		/// </summary>
		private int _CurrentFrame, _NumberOfFrames = 300;
		private AcquisitionType _currentAcquisitionType;
		private byte[] _ScannedData;
		
		private List<float> _QuadrantsLoadDistribution = new List<float>();
		private List<float> _RelativeImpulse = new List<float>();
		private List<float> _RelativeMELRORELImpulse = new List<float>();
		private List<float> _FootLocation = new List<float>();
		private List<float> _TimingVars = new List<float>();
		private string _StaticId, _PosturalId;
		private bool _IsScanned;
		private bool _IsMeasurementCompleted;
		private LeftOrRight _currentLeftOrRight;
		private ScanDisplayType _currentScanDisplayType;
		/// <summary>
		/// Static, so one value is shared by every instance and Dispose leaves it alone; Clone's
		/// reflection reads and writes the same static, which leaves it unchanged.
		/// </summary>
		public static List<float>[] _tempDynamicScanFramesbufferLeft { get; set; }
		public static List<float>[] _tempDynamicScanFramesbufferRight { get; set; }
		/// <summary>
		/// Stays 0 until PaletteMode or ScanTypeId is first set, because only RefreshDivider writes
		/// it.
		/// </summary>
		private float _divider;
		private PaletteMode _paletteMode;
		private ScanTypeId _scanTypeId;
		public int PlateSerialNumber { get; set; }
		/// <summary>
		/// Keyed by grid point; Dispose empties both dictionaries but keeps the instances.
		/// </summary>
		private Dictionary<Point, int> _Pain = new Dictionary<Point, int>();
		private Dictionary<Point, int> _Callus = new Dictionary<Point, int>();
		#endregion

		#region "contructor and copy contructor"

		public GaitScanData() { }

		public GaitScanData(GaitScanData info)
		{
			Clone(info);
		}

		/// <summary>
		/// Copies every public property that has a setter from info, using the runtime type of this
		/// object, so a derived object also copies its own settable properties; get-only ones such
		/// as Divider and Frames are skipped. Values are assigned, not duplicated, so lists and
		/// arrays end up shared by both objects. Because the PaletteMode and ScanTypeId setters
		/// run, Divider is recomputed from the copied pair whatever order the properties come in.
		/// </summary>
		public void Clone(GaitScanData info)
		{
			foreach (var property in GetType().GetProperties())
			{
				if (!property.CanWrite)
					continue;
				property.SetValue(this, property.GetValue(info, null), null);
			}
		}

		#endregion

		#region "properties"

		public float Threshold { get; set; }
		public float MaxThreshold { get; set; }

		public float MinThreshold { get; set; }

		public float MaximumPressure
		{
			get { return _MaximumPressure; }
			set { _MaximumPressure = value; }
		}

		public float[] MainBuffer
		{
			get { return _MainBuffer; }
			set { _MainBuffer = value; }
		}

		public List<float> MaxBuffer
		{
			get { return _MaxBuffer; }
			set { _MaxBuffer = value; }
		}

		public List<float> COPBuffer
		{
			get { return _COPBuffer; }
			set { _COPBuffer = value; }
		}
		public List<Point> COPPoints
		{
			get { return _COPPoints; }
			set { _COPPoints = value; }
		}
		public float Divider
		{
			get { return _divider; }
		}
		public PaletteMode PaletteMode
		{
			get
			{
				return _paletteMode;
			}
			set
			{
				_paletteMode = value;
				RefreshDivider();
			}
		}
		public ScanTypeId ScanTypeId
		{
			get
			{
				return _scanTypeId;
			}
			set
			{
				_scanTypeId = value;
				RefreshDivider();
			}
		}
		/// <summary>
		/// Starts from 0.6 and switches to 0.9 only for the OldGaitScan scan type, which wins over
		/// any palette, or for the Old palette; OldUSB11, Modern and any other palette keep 0.6.
		/// Example: a scan type other than OldGaitScan with PaletteMode.Old gives 0.9, with
		/// PaletteMode.Modern 0.6. Each call works from both fields, so the last setter called does
		/// not change the outcome.
		/// </summary>
		private void RefreshDivider()
		{
			_divider = 0.6f;
			if(_scanTypeId == ScanTypeId.OldGaitScan)
			{
				_divider = 0.9f;
				return;
			}
			switch (_paletteMode)
			{
				case PaletteMode.Old:
					_divider = 0.9f;
					break;
				case PaletteMode.OldUSB11:
					_divider = 0.6f;
					break;
				case PaletteMode.Modern:
					_divider = 0.6f;
					break;
			}
		}
		public Point M2Point
		{
			get { return _M2Point; }
			set { _M2Point = value; }
		}

		public Point H4Point
		{
			get { return _H4Point; }
			set { _H4Point = value; }
		}

		public List<float>[] FramesBuffer
		{
			get => _FramesBuffer;
			set => _FramesBuffer = value;
		}

		public List<float> FootLocation
		{
			get { return _FootLocation; }
			set { _FootLocation = value; }
		}

		public List<float> ZoneBuffer
		{
			get { return _ZoneBuffer; }
			set { _ZoneBuffer = value; }
		}

		public List<float> PressureBuffer
		{
			get { return _PressureBuffer; }
			set { _PressureBuffer = value; }
		}

		public List<float>[] LocalPressure
		{
			get { return _LocalPressure; }
			set { _LocalPressure = value; }
		}

		public float AcquisitionTime
		{
			get { return _AcquisitionTime; }
			set { _AcquisitionTime = value; }
		}

		public List<float> QuadrantsLoadDistribution
		{
			get { return _QuadrantsLoadDistribution; }
			set { _QuadrantsLoadDistribution = value; }
		}
		
		public List<float> TimingVars
		{
			get { return _TimingVars; }
			set { _TimingVars = value; }
		}

		public List<float> RelativeImpulse
		{
			get { return _RelativeImpulse; }
			set { _RelativeImpulse = value; }
		}

		public List<float> RelativeMELRORELImpulse
		{
			get { return _RelativeMELRORELImpulse; }
			set { _RelativeMELRORELImpulse = value; }
		}

		public int NumberOfFrames
		{
			get => _NumberOfFrames;
			set => _NumberOfFrames = value;
		}

		public AcquisitionType currentAcquisitionType
		{
			get { return _currentAcquisitionType; }
			set { _currentAcquisitionType = value; }
		}

		public int CurrentFrame
		{
			get { return _CurrentFrame; }
			set { _CurrentFrame = value; }
		}

		public bool IsScanned
		{
			get { return _IsScanned; }
			set { _IsScanned = value; }
		}
		public int StoreId
		{
			get { return _StoreId; }
			set { _StoreId = value; }
		}

		public int ProtocolId
		{
			get { return _ProtocolId; }
			set { _ProtocolId = value; }
		}

		public bool IsMeasurementCompleted
		{
			get { return _IsMeasurementCompleted; }
			set { _IsMeasurementCompleted = value; }
		}

		public LeftOrRight currentLeftOrRight
		{
			get { return _currentLeftOrRight; }
			set { _currentLeftOrRight = value; }
		}

		public ScanDisplayType CurrentScanDisplayType
		{
			get { return _currentScanDisplayType; }
			set { _currentScanDisplayType = value; }
		}

		public byte[] ScannedData
		{
			get { return _ScannedData; }
			set { _ScannedData = value; }
		}

		public string StaticId
		{
			get { return _StaticId; }
			set { _StaticId = value; }
		}

		public string PosturalId
		{
			get { return _PosturalId; }
			set { _PosturalId = value; }
		}
		public Dictionary<Point, int> Pain
		{
			get => _Pain;
			set => _Pain = value;
		}
		public Dictionary<Point, int> Callus
		{
			get => _Callus;
			set => _Callus = value;
		}

		public int StartIndex { get => _StartIndex; set => _StartIndex = value; }
		public int EndIndex { get => _EndIndex; set => _EndIndex = value; }
		public List<float>[] MELRORELPressure { get => _MELRORELPressure; set => _MELRORELPressure = value; }

		#endregion

		#region "Methods"

		/// <summary>
		/// Each list is cleared before its reference is dropped. For the jagged frame and pressure
		/// arrays every inner list is cleared and nulled, but the outer array is kept. Counters
		/// return to the values the fields start with. Thresholds, palette mode, scan type,
		/// Divider, PosturalId and the point fields keep their values.
		/// </summary>
		public void Dispose()
		{
			if (COPPoints != null)
			{
				COPPoints.Clear();
				COPPoints = null;
			}
			if (FramesBuffer != null)
			{
				for (int i = 0; i < FramesBuffer.Length; i++)
				{
					if (FramesBuffer[i] != null)
						FramesBuffer[i].Clear();
					FramesBuffer[i] = null;
				}
			}

			if (LocalPressure != null)
			{
				for (int i = 0; i < LocalPressure.Length; i++)
				{
					if (LocalPressure[i] != null)
						LocalPressure[i].Clear();

					LocalPressure[i] = null;
				}
			}
			if (MELRORELPressure != null)
			{
				for (int i = 0; i < MELRORELPressure.Length; i++)
				{
					if (MELRORELPressure[i] != null)
						MELRORELPressure[i].Clear();

					MELRORELPressure[i] = null;
				}
			}
			if (COPBuffer != null)
			{
				COPBuffer.Clear();
				COPBuffer = null;
			}
			// Dropped without clearing and not reallocated, so MainBuffer stays null until it is
			// assigned again.
			MainBuffer = null;
			if (MaxBuffer != null)
			{
				MaxBuffer.Clear();
				MaxBuffer = null;
			}
			if (ZoneBuffer != null)
			{
				ZoneBuffer.Clear();
				ZoneBuffer = null;
			}
			if (PressureBuffer != null)
			{
				PressureBuffer.Clear();
				PressureBuffer = null;
			}
			if (QuadrantsLoadDistribution != null)
			{
				QuadrantsLoadDistribution.Clear();
				QuadrantsLoadDistribution = null;
			}
			if (RelativeImpulse != null)
			{
				RelativeImpulse.Clear();
				RelativeImpulse = null;
			}
			if (RelativeMELRORELImpulse != null)
			{
				RelativeMELRORELImpulse.Clear();
				RelativeMELRORELImpulse = null;
			}
			if (FootLocation != null)
			{
				FootLocation.Clear();
				FootLocation = null;
			}
			if (TimingVars != null)
			{
				TimingVars.Clear();
				TimingVars = null;
			}

			if (Pain != null)
				Pain.Clear();

			if (Callus != null)
				Callus.Clear();

			IsScanned = false;
			IsMeasurementCompleted = false;
			StoreId = -1;
			CurrentFrame = ProtocolId = 0;
			NumberOfFrames = 300;
			MaximumPressure = AcquisitionTime = 0;
			StaticId = "";
			ScannedData = null;		
		}

		/// <summary>
		/// copBuffer holds interleaved pairs, so Count / 2 pairs are read and an odd last value is
		/// ignored. Each pair is shifted by FootLocation[1] for x and FootLocation[0] for y, scaled
		/// by 3 plus 2, and y is flipped against NUMBER_OF_SENSORS, so FootLocation needs at least
		/// two entries.
		/// </summary>
		public List<Point> GetDynamicCOPPoints(List<float> copBuffer)
		{
			List<Point> dynamicCOPPoints = new List<Point>();
			int noOfCOPPoints = copBuffer.Count / 2;
			for (int i = 0; i < noOfCOPPoints; i++)
			{
				double x = (copBuffer[2 * i] + FootLocation[1]) * 3 + 2;
				double y = TcsConstants.NUMBER_OF_SENSORS - (copBuffer[2 * i + 1] + FootLocation[0]) * 3 - 2;
				// Points with a negative coordinate are dropped, so the result can be shorter than
				// the pair count. Example: pair (10, 20) with FootLocation[0] = 5 and
				// FootLocation[1] = 4 gives x = (10 + 4) * 3 + 2 = 44 and y = NUMBER_OF_SENSORS −
				// 77.
				if (x >= 0 && y >= 0)
				{
					dynamicCOPPoints.Add(new Point(x, y));
				}
			}
			return dynamicCOPPoints;
		}

		/// <summary>
		/// Unlike the dynamic version, the second value of a pair drives x, no foot offset is
		/// added, both axes are flipped against NUMBER_OF_SENSORS with + 2, and no point is
		/// filtered out. Example: pair (10, 20) gives x = NUMBER_OF_SENSORS − 58 and y =
		/// NUMBER_OF_SENSORS − 28.
		/// </summary>
		public List<Point> GetStaticCOPPoints(List<float> copBuffer)
		{
			List<Point> staticCOPPoints = new List<Point>();
			int noOfCOPPoints = copBuffer.Count / 2;
			for (int i = 0; i < noOfCOPPoints; i++)
			{
				double x = TcsConstants.NUMBER_OF_SENSORS - copBuffer[2 * i + 1] * 3 + 2;
				double y = TcsConstants.NUMBER_OF_SENSORS - copBuffer[2 * i] * 3 + 2;
				staticCOPPoints.Add(new Point(x, y));
			}
			return staticCOPPoints;
		}

		/// <summary>
		/// FootLocation[1] gives x, FootLocation[0] the vertical offset, FootLocation[2] the width
		/// and FootLocation[3] the height. A null list, or any count other than exactly four,
		/// yields the fixed 193 × 193 rectangle at the origin.
		/// </summary>
		public System.Windows.Int32Rect SetNewRect()
		{
			if (FootLocation != null)
			{
				if (FootLocation.Count == 4)
				{
					// The cast applies before the multiplication, so 20.7 is truncated to 20 and
					// becomes 62.
					var sr = (int)FootLocation[2] * 3 + 2;
					var lar = (int)FootLocation[3] * 3 + 2;
					var lta = (int)FootLocation[0] * 3 + 2;
					var lda = (int)FootLocation[1] * 3 + 2;
					// Clamps the width so x + width stays below NUMBER_OF_SENSORS.
					if (lda + sr >= TcsConstants.NUMBER_OF_SENSORS)
					{
						sr = TcsConstants.NUMBER_OF_SENSORS - lda - 1;
					}
					if (TcsConstants.NUMBER_OF_SENSORS < (lta + lar + 1))
					{
						lar = TcsConstants.NUMBER_OF_SENSORS - lta - 1;
					}
					// y is measured from the far edge, as NUMBER_OF_SENSORS − offset − height − 1.
					// If that falls below 2, y is pinned to 2 and the height is not reduced.
					// Example: FootLocation [10, 5, 20, 30] gives x 17, width 62, height 92 and y
					// NUMBER_OF_SENSORS − 125.
					if (TcsConstants.NUMBER_OF_SENSORS - lta - lar - 1 < 2)
					{
						return new Int32Rect(lda, 2, sr, lar);
					}
					return new Int32Rect(lda, TcsConstants.NUMBER_OF_SENSORS - lta - lar - 1, sr, lar);
				}
				return new Int32Rect(0, 0, 193, 193);

			}
			return new Int32Rect(0, 0, 193, 193);
		}

		/// <summary>
		/// Returns a new buffer and leaves ZoneBuffer untouched. Cells outside the zone become 0,
		/// interior zone cells keep zoneIndex and boundary cells get 11 − zoneIndex, so zone 3 is
		/// outlined with 8. Membership compares the truncated int value, so 3.7 counts as zone 3.
		/// </summary>
		public List<float> ZoneRegionBuffer(int zoneIndex)
		{
			List<float> tempZoneBuffer = new List<float>(ZoneBuffer);
			for (int i = 0; i < tempZoneBuffer.Count; i++)
			{
				if ((int)tempZoneBuffer[i] != zoneIndex)
					tempZoneBuffer[i] = 0;
			}

			for (int i = 0; i < TcsConstants.NUMBER_OF_SENSORS; i++)
			{
				int temp = i * TcsConstants.NUMBER_OF_SENSORS;
				for (int j = 0; j < TcsConstants.NUMBER_OF_SENSORS; j++)
				{
					// Walks the grid from the last cell backwards. Neighbours outside the buffer
					// count as empty.
					int index = (37636 - j - temp - 1);
					// A cell is on the boundary when a left/right or up/down neighbour is 0.
					// Relabelled cells stay non-zero for any zoneIndex other than 11, so
					// relabelling during the walk does not spread the outline inward.
					if ((int)tempZoneBuffer[index] == zoneIndex)
					{
						if (ZoneValueAt(tempZoneBuffer, index - 1) == 0 || ZoneValueAt(tempZoneBuffer, index + 1) == 0)
						{
							tempZoneBuffer[index] = 11 - zoneIndex;
						}
						else if (ZoneValueAt(tempZoneBuffer, index - TcsConstants.NUMBER_OF_SENSORS) == 0 || ZoneValueAt(tempZoneBuffer, index + TcsConstants.NUMBER_OF_SENSORS) == 0)
						{
							tempZoneBuffer[index] = 11 - zoneIndex;
						}
					}
				}
			}
   
			return tempZoneBuffer;
		}

		private static float ZoneValueAt(List<float> buffer, int index)
		{
			return index >= 0 && index < buffer.Count ? buffer[index] : 0;
		}

		/// <summary>
		/// Works on a zone-only copy of ZoneBuffer. A cell is added when it has both a zero
		/// horizontal and a zero vertical neighbour, or when all four direct neighbours are set but
		/// a diagonal neighbour is zero. Points are (NUMBER_OF_SENSORS − j − 1, i) in grid units,
		/// in walk order; i = 0, j = 0 gives (NUMBER_OF_SENSORS − 1, 0).
		/// </summary>
		public List<Point> FindExtremePoints(int zoneIndex)
		{
			try
			{
				List<Point> dlpPoints = new List<Point>();
				List<float> tempZoneBuffer = new List<float>(ZoneBuffer);
				for (int i = 0; i < tempZoneBuffer.Count; i++)
				{
					if ((int)tempZoneBuffer[i] != zoneIndex)
						tempZoneBuffer[i] = 0;
				}

				for (int i = 0; i < TcsConstants.NUMBER_OF_SENSORS; i++)
				{
					int temp = i * TcsConstants.NUMBER_OF_SENSORS;
					for (int j = 0; j < TcsConstants.NUMBER_OF_SENSORS; j++)
					{
						int index = (37636 - j - temp - 1);
						if ((int)tempZoneBuffer[index] == zoneIndex)
						{
							if (tempZoneBuffer[index - 1] == 0 || tempZoneBuffer[index + 1] == 0)
							{
								if (tempZoneBuffer[index - TcsConstants.NUMBER_OF_SENSORS] == 0 || tempZoneBuffer[index + TcsConstants.NUMBER_OF_SENSORS] == 0)
								{
									dlpPoints.Add(new Point(TcsConstants.NUMBER_OF_SENSORS - j - 1, i));
								}
							}
							// This check and the next each cover one diagonal, so a cell with a
							// zero on both diagonals is added twice and the list can hold
							// duplicates.
							if (tempZoneBuffer[index - 1] != 0 && tempZoneBuffer[index + 1] != 0 && tempZoneBuffer[index - TcsConstants.NUMBER_OF_SENSORS] != 0 && tempZoneBuffer[index + TcsConstants.NUMBER_OF_SENSORS] != 0)
							{
								if (tempZoneBuffer[index - TcsConstants.NUMBER_OF_SENSORS - 1] == 0 || tempZoneBuffer[index + TcsConstants.NUMBER_OF_SENSORS + 1] == 0)
								{
									dlpPoints.Add(new Point(TcsConstants.NUMBER_OF_SENSORS - j - 1, i));
								}
							}
							if (tempZoneBuffer[index - 1] != 0 && tempZoneBuffer[index + 1] != 0 && tempZoneBuffer[index - TcsConstants.NUMBER_OF_SENSORS] != 0 && tempZoneBuffer[index + TcsConstants.NUMBER_OF_SENSORS] != 0)
							{
								if (tempZoneBuffer[index + TcsConstants.NUMBER_OF_SENSORS - 1] == 0 || tempZoneBuffer[index - TcsConstants.NUMBER_OF_SENSORS + 1] == 0)
								{
									dlpPoints.Add(new Point(TcsConstants.NUMBER_OF_SENSORS - j - 1, i));
								}
							}
						}
					}
				}
				tempZoneBuffer.Clear();
				return dlpPoints;
			}
			catch (Exception e)
			{
				// Any exception is logged and null is returned instead of the points found so far,
				// so callers must handle null.
				LoggerAsync.Current.LogError(e);
				return null;
			}
		}

		/// <summary>
		/// Left mode keeps edge cells open to the left and to a vertical side, otherwise open to
		/// the right. Points are shifted by startP, scaled by ratio and then moved by offset. On an
		/// exception the points found so far are still returned.
		/// </summary>
		public List<Point> FindExtremePoints(int zoneIndex, DirectionMode mode, Point startP, Size ratio, Point offset)
		{
			// Created outside the try so the points gathered before a failure can still be
			// returned.
			List<Point> dlpPoints = new List<Point>();
			try
			{

				List<float> tempZoneBuffer = new List<float>(ZoneBuffer);
				for (int i = 0; i < tempZoneBuffer.Count; i++)
				{
					if ((int)tempZoneBuffer[i] != zoneIndex)
						tempZoneBuffer[i] = 0;
				}

				for (int i = 0; i < TcsConstants.NUMBER_OF_SENSORS; i++)
				{
					int temp = i * TcsConstants.NUMBER_OF_SENSORS;
					for (int j = 0; j < TcsConstants.NUMBER_OF_SENSORS; j++)
					{
						int index = (37636 - j - temp - 1);
						if ((int)tempZoneBuffer[index] == zoneIndex)
						{
							// Both modes need a zero vertical neighbour. Left tests the index − 1
							// neighbour; every other mode tests index + 1.
							if (mode == DirectionMode.Left)
							{
								if (tempZoneBuffer[index - 1] == 0 && (tempZoneBuffer[index - TcsConstants.NUMBER_OF_SENSORS] == 0 || tempZoneBuffer[index + TcsConstants.NUMBER_OF_SENSORS] == 0))
								{
									// Example: with startP (100, 3), ratio 2 × 2 and offset (5,
									// 5), row i = 10 gives y = (10 − 3) × 2 + 5 = 19.
									dlpPoints.Add(new Point(((TcsConstants.NUMBER_OF_SENSORS - j - 1) - startP.X) * ratio.Width + offset.X, (i - startP.Y) * ratio.Height + offset.Y));

								}
							}
							else
							{
								if (tempZoneBuffer[index + 1] == 0 && (tempZoneBuffer[index - TcsConstants.NUMBER_OF_SENSORS] == 0 || tempZoneBuffer[index + TcsConstants.NUMBER_OF_SENSORS] == 0))
								{
									dlpPoints.Add(new Point(((TcsConstants.NUMBER_OF_SENSORS - j - 1) - startP.X) * ratio.Width + offset.X, (i - startP.Y) * ratio.Height + offset.Y));
								}
							}
						}
					}
				}
				tempZoneBuffer.Clear();
			}
			catch (Exception e)
			{
				LoggerAsync.Current.LogError(e);
			}
			return dlpPoints;
		}

		#endregion

	}
}
