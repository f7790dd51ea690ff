/// <summary>
/// Gives UI panels byte codes 1 to 20; no member is 0, so default(MyPanelType) names no panel. The
/// aliases reuse those codes, so XReward equals OpenChestPanel and the two cannot appear as
/// separate switch cases.
/// </summary>
public enum MyPanelType : byte
{
    IapPanel = 0x1,
    FriendsPanel = 0x2,
    ChatPanel = 0x3,
    MailPanel = 0x4,
    GoalsPanel = 0x5,
    OpenChestPanel = 0x6,
    UpgradePanel = 0x7,
    UnlockPlanePanel = 0x8,
    EvolvePlanePanel = 0x9,
    NewLevelPanel = 0xA,
    SquadPanel = 0xB, //11
    PlayersRating = 0xC,
    SettingsPanel = 0xD,
    SpinPanel = 0xE,
    UpgradeCards = 0xF,
    FuseCards = 0x10, //16
    MainPanel = 0x11,
    RateUsPanel = 0x12,
    ChooseGameMode = 0x13,
    PlanesCollection = 0x14, //20

    // Other names the code uses for the panels above.
    IapBank = IapPanel,
    Chat = ChatPanel,
    GlobalChatPanel = ChatPanel,
    OpenChest = OpenChestPanel,
    XReward = OpenChestPanel,
    EvolvedPlanePanel = EvolvePlanePanel,
    LevelUpPanel = EvolvePlanePanel,
    PlanePanel = UpgradeCards,
}
