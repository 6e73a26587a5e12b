// Stand-in for the Windows Image Acquisition automation library (wiaaut.dll, Interop.WIA): a
// simulated flatbed scanner. Devices are plugged in and out with PlugIn/Unplug, which raise the
// device manager's connect/disconnect events; a transfer draws the page that the scanner "sees".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace WIA
{
    public delegate void _IDeviceManagerEvents_OnEventEventHandler(string EventID, string DeviceID, string ItemID);

    public class DeviceManager
    {
        public const string EventDeviceConnected = "{A28BBADE-64B6-11D2-A231-00C04FA31809}";
        public const string EventDeviceDisconnected = "{143E4E83-6497-11D2-A231-00C04FA31809}";
        private static readonly List<DeviceInfo> Attached = new List<DeviceInfo>();
        private static readonly List<DeviceManager> Managers = new List<DeviceManager>();
        private readonly List<string> _registeredEvents = new List<string>();

        public event _IDeviceManagerEvents_OnEventEventHandler OnEvent;

        public DeviceManager()
        {
            lock (Managers) Managers.Add(this);
        }

        public DeviceInfos DeviceInfos
        {
            get { lock (Attached) return new DeviceInfos(Attached.ToList()); }
        }

        public void RegisterEvent(string EventID, string DeviceID = "*")
        {
            // DeviceID is ignored, so the event is heard for every device. In WIA, only "*" means
            // all devices.
            _registeredEvents.Add(EventID);
        }

        /// <summary>The simulated scanner is attached to the machine.</summary>
        public static void PlugIn(string deviceId, string name)
        {
            lock (Attached) Attached.Add(new DeviceInfo(deviceId, name));
            Raise(EventDeviceConnected, deviceId);
        }

        public static void Unplug(string deviceId)
        {
            lock (Attached) Attached.RemoveAll(d => d.DeviceID == deviceId);
            Raise(EventDeviceDisconnected, deviceId);
        }

        private static void Raise(string eventId, string deviceId)
        {
            DeviceManager[] managers;
            lock (Managers) managers = Managers.ToArray();
            foreach (DeviceManager manager in managers.Where(m => m._registeredEvents.Contains(eventId)))
                manager.OnEvent?.Invoke(eventId, deviceId, "");
        }
    }

    public class DeviceInfos : IEnumerable
    {
        private readonly List<DeviceInfo> _items;
        internal DeviceInfos(List<DeviceInfo> items) { _items = items; }
        public int Count => _items.Count;
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class DeviceInfo
    {
        internal DeviceInfo(string deviceId, string name)
        {
            DeviceID = deviceId;
            Properties = new Properties(new Property("Name", name));
        }

        public string DeviceID { get; }
        public Properties Properties { get; }

        public Device Connect() => new Device(this);
    }

    public class Device
    {
        internal Device(DeviceInfo info)
        {
            DeviceID = info.DeviceID;
            Properties = info.Properties;
            Items = new Items(new Item());
        }

        public string DeviceID { get; }
        public Properties Properties { get; }
        public Items Items { get; }
    }

    /// <summary>WIA collections are 1-based.</summary>
    public class Items : IEnumerable
    {
        private readonly Item[] _items;
        internal Items(params Item[] items) { _items = items; }
        public Item this[int index] => _items[index - 1];
        public int Count => _items.Length;
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>The flatbed: its scan settings are the WIA property ids 6146 to 6152.</summary>
    public class Item
    {
        public Properties Properties { get; } = new Properties(
            new Property("6146", 0), new Property("6147", 200), new Property("6148", 200),
            new Property("6149", 0), new Property("6150", 0), new Property("6151", 1700), new Property("6152", 2400));

        /// <summary>Scans the page: a sheet of white with two dark foot prints on it.</summary>
        public object Transfer(string FormatID = "{B96B3CAB-0728-11D3-9D7B-0000F81EF32E}")
        {
            // FormatID is ignored and the page is always a bitmap. Only properties 6151 and 6152
            // size it; the other settings change nothing here.
            int width = Convert.ToInt32(Properties["6151"].Value), height = Convert.ToInt32(Properties["6152"].Value);
            var page = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                g.FillEllipse(Brushes.SaddleBrown, width / 10, height / 8, width / 3, height * 3 / 4);
                g.FillEllipse(Brushes.SaddleBrown, width * 17 / 30, height / 8, width / 3, height * 3 / 4);
            }
            return new ImageFile(page);
        }
    }

    public class ImageFile
    {
        private readonly Bitmap _image;
        internal ImageFile(Bitmap image) { _image = image; }
        public int Width => _image.Width;
        public int Height => _image.Height;

        public void SaveFile(string Filename)
        {
            // This overwrites an existing file, unlike WIA, whose SaveFile fails when the file
            // already exists.
            _image.Save(Filename, ImageFormat.Bmp);
        }
    }

    public class Properties : IEnumerable
    {
        private readonly List<Property> _items;
        internal Properties(params Property[] items) { _items = items.ToList(); }
        public int Count => _items.Count;

        /// <summary>By name or property id.</summary>
        public Property this[object index] => _items.First(p => p.Name == Convert.ToString(index));
        public Property get_Item(ref object Index) => this[Index];
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class Property
    {
        internal Property(string name, object value) { Name = name; Value = value; }
        public string Name { get; }
        public object Value { get; set; }
        public void set_Value(ref object value) { Value = value; }
    }

    /// <summary>
    /// The Windows device chooser. Its callers reach it through their own embedded ICommonDialog
    /// declaration, which only COM type equivalence (Windows) joins to this class.
    /// </summary>
    public class CommonDialog
    {
    }

    public enum WiaImageIntent
    {
        UnknownIntent = 0,
        ColorIntent = 1,
        GrayscaleIntent = 2,
        TextIntent = 4
    }
}
