namespace Ralleria.Defaults
{
    // Most of these are saved as int (PlayerPrefs, stage.dat) or cycled with
    // Enum.GetNames(...).Length, so the member order is part of the save format: values run
    // 0..N-1 and there are no alias members.

    /// <summary>
    /// Bike model. Y15 and R25 are the StageData.Bikes slots 0 and 1; Any stays last (all-bikes
    /// leaderboard filter and the "career finished" progress marker).
    /// </summary>
    public enum BikeClass
    {
        Y15,
        R25,
        Any
    }

    /// <summary>
    /// Paint scheme of a bike; picks the BikeTextures entry and the UIColor32 swatch.
    /// </summary>
    public enum BikeColors
    {
        Y15_Silver,
        Y15_Red,
        Y15_Black,
        R25_Red,
        R25_Blue
    }

    /// <summary>
    /// Rider leathers and helmet set (Ralleria1 is the orange set).
    /// </summary>
    public enum RiderColors
    {
        Ralleria1,
        Ralleria2,
        Ralleria3
    }

    /// <summary>
    /// Race circuits, slots 0..2 of BikeData.Tracks and Parse class names; Any stays last.
    /// </summary>
    public enum TrackLocation
    {
        Malaysia,
        Indonesia,
        Japan,
        Any
    }

    /// <summary>
    /// Member names are the Unity scene names passed to Application.LoadLevel.
    /// </summary>
    public enum SceneNames
    {
        NotSet = 0,
        MenuStart,
        MenuLoading,
        MenuMain,
        MenuEnd,
        GameHUD,
        TrackMalaysia,
        TrackIndonesia,
        TrackJapan
    }

    /// <summary>
    /// Interface language; names match the language elements of Resources "UI/Translations".
    /// </summary>
    public enum Vernacular
    {
        English,
        BahasaMalaysia
    }

    /// <summary>
    /// Metric (km/h, km) is 0; US shows mph and miles.
    /// </summary>
    public enum UnitSetting
    {
        Metric = 0,
        US
    }

    /// <summary>
    /// Graphics quality; also sets how many droids race (Riders).
    /// </summary>
    public enum GraphicSetting
    {
        Fast,
        Good,
        Advanced
    }

    public enum SteeringControl
    {
        Tilt,
        Joystick
    }

    public enum HorizonControl
    {
        None,
        KeepLevel
    }

    public enum SteeringHand
    {
        Left,
        Right
    }

    /// <summary>
    /// Build flavour: Debug opens every stage, Beta shows the beta button.
    /// </summary>
    public enum ReleaseSetting
    {
        Debug,
        Beta,
        Published
    }

    /// <summary>
    /// What a finished race changed in the career progress (StageModule.UpgradeStage).
    /// </summary>
    public enum UpgradedStage
    {
        None,
        NewTrack,
        NewBike,
        Completed_All,
        Completed_Stage
    }
}
