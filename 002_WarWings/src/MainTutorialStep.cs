/// <summary>
/// Numbers the main tutorial's stages 0 to 12 as bytes; flight and shooting each get help, attempt,
/// failed and complete stages.
/// </summary>
public enum MainTutorialStep : byte
{
    Start = 0,
    HelloFromNPC = 1,
    AboutPlayer = 2,
    ShowWhatYouCan = 3,
    FlightTutorialHelp = 4,
    FlightTutorialItself = 5,
    FlightTutorialFailed = 6,
    FLightTutorialComplete = 7,
    ShootTutorialHelp = 8,
    ShootTutorialItself = 9,
    ShootTutorialFailed = 10,
    ShootTutorialComplete = 11,
    Complete = 0xC,
}
