namespace OBDAVIO.Enums
{
    /// <summary>
    /// The tabs of the settings dialog, in their order in SettingsDialog.xaml.
    /// </summary>
    public enum TcsSettingsTcsTabs
    {
        PatientDefaults,
        Measurement,
        ScanningDefaults,
        OrderingSystem,
        Resources,
        Network,
        DatabaseSize
    }
}
