using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace TCSInstaller
{
    /// <summary>
    /// Sequential layout keeps the halves in native order. The 64-bit value is (High &lt;&lt; 32) |
    /// Low, counting 100-nanosecond intervals since 1601.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct FILETIME
    {
       public uint LowDateTime;
       public uint HighDateTime;
    };

    internal enum MsiAdvertismentOptions : uint
    {
        None        = 0,
        Instance    = 1
    }

    internal enum MsiAssemblyInfo : uint
    {
        NetAssembly = 0,
        Win32Assembly = 1
    } 

    internal enum MsiColInfoType : int
    {
        Names = 0,		/* return column names*/
        Types = 1		/* return column definitions*/
    }
       
    /// <summary>
    /// Error means evaluation failed, which is distinct from False.
    /// </summary>
    internal enum MsiCondition : int
    {
        False = 0,
        True = 1,
        None = 2,
        Error = 3
    }

    /// <summary>
    /// Bits 0x1 to 0x80 apply to every control. Higher bits are reused per control type, so 0x10000
    /// means Transparent, RemovableVolume, Sorted or ImageHandle depending on the control.
    /// </summary>
    [Flags]
    internal enum MsiControlAttribute : int
    {
        Visible				= 0x00000001,
	    Enabled				= 0x00000002,
	    Sunken				= 0x00000004,
	    Indirect			= 0x00000008,
	    Integer				= 0x00000010,
	    RTLRO				= 0x00000020,
	    RightAligned		= 0x00000040,
        LeftScroll			= 0x00000080,
        /// <summary>
        /// 0x20 | 0x80 | 0x40 = 0xE0.
        /// </summary>
        BiDi				= RTLRO | LeftScroll | RightAligned,

	    /* Generic controls*/
	    Transparent				= 0x00010000,
	    NoPrefix 				= 0x00020000,	/* only applies where text is displayed*/
	    NoWrap 					= 0x00040000,	/* multiline edit*/
	    FormatSize				= 0x00080000,   /* file size*/
	    UsersLanguage			= 0x00100000,   /* user's language only for combobox/listbox/pathedit*/

	    /* Specific to edit control */
	    MultiLine				= 0x00010000,
	    PasswordInput			= 0x00200000,

	    /* Specific to progress control */
	    Progress95				= 0x00010000,	// use the PROGRESS95 class explicitly to get progress bar v3.0 look

	    /* Specific to volume-cost control */
	    RemovableVolume			= 0x00010000,
	    FixedVolume				= 0x00020000,
	    RemoteVolume			= 0x00040000,
	    CDRomVolume				= 0x00080000,
	    RAMDiskVolume			= 0x00100000,
	    FloppyVolume			= 0x00200000,
	    ShowRollbackCost		    = 0x00400000,	// show sizes with rollback multiplier (rollback multiplier dependent on whether or not rollback is enabled)

	    /* Specific to Selection listbox and combobox*/
	    Sorted				= 0x00010000,	// control is to be sorted - combo or list box
	    ComboList			= 0x00020000,	// combobox should be dropdown or dropdown list.

	    /* Specific to Pushbutton, checkbox or radiobutton control*/
	    ImageHandle			= 0x00010000,
	    PushLike			= 0x00020000,	// make a checkbox look like a push button.
	    Bitmap				= 0x00040000,
	    Icon				= 0x00080000,
	    FixedSize			= 0x00100000,	// icon or bitmap button should not esize to match its contents.
	    IconSize16			= 0x00200000,	// these three bits determine the size of the icons to use, the default is 32x32
	    IconSize32			= 0x00400000,
	    /// <summary>
	    /// 0x200000 | 0x400000 = 0x600000. On other controls these bits mean PasswordInput,
	    /// FloppyVolume and ShowRollbackCost.
	    /// </summary>
	    IconSize48			= (IconSize16 | IconSize32), // unused at present

	    /* Specific to GroupBox control*/
	    HasBorder			= 0x01000000,
    }

    internal enum MsiCostTree : int
    {
        SelfOnly    = 0,      // cost of self only
        Children    = 1,      // cost of self + all child features
        Parents     = 2,      // cost of self + parent
        Reserved    = 3
    }
    
    /// <summary>
    /// A type combines one target value with a source value and optional scheduling bits, for
    /// example Exe | Directory = 0x22.
    /// </summary>
    internal enum MsiCustomActionType : int
    {
        Dll             = 0x00000001, // Target = entry point name
        Exe             = 0x00000002, // Target = command line args
        TextData        = 0x00000003, // Target = text string to be formatted and set into property
        JScript         = 0x00000005, // Target = entry point name, null if none to call
        VBScript        = 0x00000006, // Target = entry point name, null if none to call
        Install         = 0x00000007, // Target = property list for nested engine initialization

        BinaryData      = 0x00000000, // Source = File.File, data stored in binary stream
        SourceFile      = 0x00000010, // Source = File.File, data stored in File table
        Directory       = 0x00000020, // Source = Directory.Directory
        Property        = 0x00000030, // Source = Property.Property
        Continue        = 0x00000040, // ignore action return status, continue running
        Async           = 0x00000080, // run asynchronously
        FirstSequence   = 0x00000100, // skip if UI sequence already run
        OncePerProcess  = 0x00000200, // skip if UI sequence already run in same process
        ClientRepeat    = 0x00000300, // run on client only if UI already run on client
        InScript        = 0x00000400, // queue for execution within script
        /// <summary>
        /// Without InScript, 0x100 reads as FirstSequence; InScript | Rollback = 0x500.
        /// </summary>
        Rollback        = 0x00000100, // in conjunction with InScript: queue in Rollback script
        /// <summary>
        /// Commit shares 0x200 with OncePerProcess; InScript | Commit = 0x600.
        /// </summary>
        Commit          = 0x00000200, // in cojunction with InScript: run at end of transaction
        NoImpersonate   = 0x00000800, // no impersonation, run in system context
        TSAware         = 0x00004000, // allow execution in a Terminal Server client session
        Type64BitScript = 0x00001000, // JScript/VBScript only: 64-bit process
        HideTarget      = 0x00002000, // hide the sensitive "Target" column in the MsiCustomAction table
    }
    
    internal enum MsiDbPersistMode : int
    {
        ReadOnly        = 0,
        Transact        = 1,
        Direct          = 2,
        Create          = 3,
        CreateDirect    = 4,
        PatchFile         = 8,
    }

    internal enum MsiDbState : int
    {
        Error = -1,
        Read = 0,
        Write = 1
    }

    /// <summary>
    /// The values are powers of two starting at 2, so states can be combined and tested bitwise.
    /// </summary>
    [Flags]
    internal enum MsiFeatureInstallState : int
    {
        Advertised  =  2,
        Absent      =  4,
        Local       =  8,
        Source      = 16,
        Default     = 32
    }

    [Flags]
    internal enum MsiInstallFeatureAttribute : int
    {
        FavorLocal			= 0x00000001,  // favor local install
        FavorSource			= 0x00000002,  // favor source install
        FollowParent		= 0x00000004,  // features follow their parent install state if child is favor-local or favor-source
        FavorAdvertise		= 0x00000008,  // favor advertised files
        DisallowAdvertise	= 0x00000010,  // disallow advertised files
        NounSupportedAdvertise = 0x00000020,  // no support for resolving source to advertised files
        /// <summary>
        /// All = 0x1F, which excludes NounSupportedAdvertise (0x20).
        /// </summary>
        All = (FavorLocal|FavorSource|FollowParent|FavorAdvertise|DisallowAdvertise)
    }

    internal enum MsiInstallLevel : int
    {
        Default = 0,
        Minimum = 1,
        /// <summary>
        /// 0xffff is 65535.
        /// </summary>
        Maximum = 0xffff
    }
   
    /// <summary>
    /// Each bit equals 1 &lt;&lt; (MsiInstallMessage &gt;&gt; 24). For example, Warning 0x02000000
    /// maps to 1 &lt;&lt; 2.
    /// </summary>
    [Flags]
    internal enum MsiInstallLogMode : uint
    {
        None                = 0,
        FatalExit           = (1 << 0),
        Error               = (1 << 1),
        Warning             = (1 << 2),
        User                = (1 << 3),
        Info                = (1 << 4),
        ResolveSource       = 1 << 6,
        OutOfDiskSpace      = 1 << 7,
        ActionStart         = 1 << 8,
        ActionData          = 1 << 9,
        CommonData          = (1 << 11),
        PropertyDump        = (1 << 10),
        Verbose             = (1 << 12),
        ExtraDebug          = (1 << 13),
        /// <summary>
        /// Progress shares 1 &lt;&lt; 10 with PropertyDump, Initialize shares a bit with Verbose,
        /// and Terminate shares one with ExtraDebug, so a flag test cannot tell these pairs apart.
        /// </summary>
        Progress            = (1 << 10),
        Initialize          = (1 << 12),
        Terminate           = (1 << 13),
        ShowDialog          = (1 << 14),
        /// <summary>
        /// This equals 0x4F0F. Through Progress it also carries the PropertyDump bit.
        /// </summary>
        ExternalUI          = (FatalExit|Error|Warning|User|ActionStart|ActionData|
                               CommonData|Progress|ShowDialog)
    }

    /// <summary>
    /// The message kind sits in the top byte, so 0x0a000000 &gt;&gt; 24 = 10 selects Progress.
    /// </summary>
    internal enum MsiInstallMessage : long
    {
        FatalExit       = 0,  // premature termination, possibly fatal OOM
        Error           = 0x01000000,  // formatted error message
        Warning         = 0x02000000,  // formatted warning message
        User            = 0x03000000,  // formatted message, user request
        Info            = 0x04000000,  // formatted warning message
        FilesInUse      = 0x05000000,  // list of files in use requiring restart
        ResolveSource   = 0x06000000,  // request to determine a valid source location
        OutOfDiskSpace  = 0x07000000,  // insufficient disk space message
        ActionStart     = 0x08000000,  // beginning of an action: action name & description
        ActionData      = 0x09000000,  // debug log data from an action: sparsely used
        Progress        = 0x0a000000,  // progress gauge from an action: units so far, total
        CommonData      = 0x0b000000,  // language id, operation, and action type
        Initialize      = 0x0c000000,  // internal message reserved for UI
        Terminate       = 0x0d000000,  // internal message reserved for UI
        ShowDialog      = 0x0e000000,  // internal message reserved for UI
    }

    internal enum MsiInstallMode : int
    {
        NoSourceResolution  = -3,
        NoDetection         = -2,
        Existing            = -1,
        Default             =  0
    }
    
    internal enum MsiInstallType : int
    {
        Default         = 0,
        NetworkImage    = 1,
        SingleInstance  = 2
    }
    
    /// <summary>
    /// messageType carries the MsiInstallMessage kind in its top byte and other flags below it.
    /// Mask it with 0xFF000000 before comparing.
    /// </summary>
    internal delegate int MsiInstallUIHandler(IntPtr context, 
                              uint messageType,[MarshalAs(UnmanagedType.LPTStr)]
                              string message); 

    /// <summary>
    /// Values 0 to 5 each select one level. 32, 64, 128 and 256 are added on top, for example Basic
    /// | HideCancel = 35.
    /// </summary>
    internal enum MsiInstallUILevel : uint
    {
        NoChange			= 0,
        Default				= 1,
        None				= 2,		// completely silent installation
        Basic				= 3,		// simple progress only
        Reduced				= 4,		// authored UI, wizard dialogs suppressed
        Full				= 5,		// authored UI with wizards, progress, errors
        EndDialog			= 128,		// display success/failure dialog at end of install
        ProgressOnly		= 64,		// display only progress dialog
        HideCancel			= 32,		// the cancel button will be hidden on all UI
        SourceResOnly		= 256,		// show the source resolution dialog only if necessary
    }

    /// <summary>
    /// These are bits, so Append | FlushEachLine = 3.
    /// </summary>
    internal enum MsiLogAttribute : int
    {
        Append          = 1,
        FlushEachLine   = 2
    }
    
    internal enum MsiOpenPackageFlags : uint
    {
        None = 0,
        IgnoreMachineState = 1
    }
    
    /// <summary>
    /// The flags combine, for example FileOlderVersion | MachineData | UserData | Shortcut = 0x384.
    /// </summary>
    [Flags]
    internal enum MsiReinstallMode : uint
    {
         Repair				=0x00000001,  // Repair reinstall (missing files only)
         FileMissing		=0x00000002,  // File is missing
         FileOlderVersion	=0x00000004,  // File is an older version
         FileEqualVersion	=0x00000008,  // File is the same version
         FileExact			=0x00000010,  // File is exactly the same
         FileVerify			=0x00000020,  // Verify file checksums
         FileReplace		=0x00000040,  // Force copy all files             
         MachineData		=0x00000080,  // Rewrite all required system information stored in systeme registry
         UserData			=0x00000100,  // Rewrite all required per user information stored in user registry
         Shortcut			=0x00000200,  // Regenerating shortcuts
         Package			=0x00000400,  // Reapply all advertising scripts
    }
    
    /// <summary>
    /// The bits mark which transform conflicts to ignore, for example AddExistingRow |
    /// DelMissingRow = 0x3.
    /// </summary>
    [Flags]
    internal enum MsiTransformError : int
    {
        None             = 0,     // no errors
        AddExistingRow   = 0x1,   // adding a row that already exists
        DelMissingRow    = 0x2,   // deleting a non-existent row
        AddExistingTable = 0x4,   // adding a a table that already exists
        DelMissingTable  = 0x8,   // deleting a table that does not exist
        UpdateMissingRow = 0x10,  // updating a row that does not exist
        ChangeCodePage   = 0x20,  // setting a codepage that does not exist
        ViewTransform    = 0x100  // unused in MSI APIs
    }

    /// <summary>
    /// There are no explicit values. X86 is 0, X64 is 1 and Unknown is 2 by declaration order, so
    /// reordering changes them.
    /// </summary>
    public enum Platform
    {
        X86,
        X64,
        Unknown,   
    }

    [Flags]
    internal enum PlatformArchitecture : uint
    {
        /// <summary>
        /// Current is 0, with no bit set. Test it with equality, because HasFlag of zero is always
        /// true.
        /// </summary>
        Current = 0x00,
        X86 = 0x01,
        IA64 = 0x02
    }

}
