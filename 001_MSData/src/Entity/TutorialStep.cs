/*
 * Uint flags with one bit per tutorial step, so a set of steps is their bitwise OR, tested by
 * masking; for example, Main | HangarIntro is 1 + 4 = 5. Bits 0 to 30 are assigned except bit 15.
 * That leaves bits 15 and 31 as the only ones free for new steps, and bit 31 fits because the type
 * is uint.
 */
using System;

namespace MS.Data.Entity
{
    [Flags]
    [Serializable]
    public enum TutorialStep : uint
    {
        None = 0,
        Main = 1 << 0,
        BombTraining = 1 << 1,
        HangarIntro = 1 << 2,
        FirstFlight = 1 << 3,
        Squad = 1 << 4,
        FirstFlightIntro = 1 << 5,
        Goals = 1 << 6,
        BoxIntro = 1 << 7,
        GoalsIntro = 1 << 8,
        NewPlanes = 1 << 9,
        BoxOpen = 1 << 10,
        Complete = 1 << 11,
        Spawn = 1 << 12,
        Repair = 1 << 13,
        Upgrade = 1 << 14,
        NewPlaneUnlocked = 1 << 16,
        SocialOpened = 1 << 17,
        DeathmatchGameMode = 1 << 18,
        DeathmatchSquad = 1 << 19,
        /// <summary>
        /// The client's own steps.
        /// </summary>
        AfterFirstRewardLootbox = 1 << 20,
        FirstFightCompleted = 1 << 21,
        OpenFirstPlane = 1 << 22,
        OpenPlayerMenuTutorial = 1 << 23,
        OpenSquadSecondPlaneClick = 1 << 24,
        PurchaseSecondPlaneCompleted = 1 << 25,
        SelectPlane = 1 << 26,
        StationaryEnemy = 1 << 27,
        TakeFirstDailyReward = 1 << 28,
        TutorialCombat4 = 1 << 29,
        UpgradeForSecondPlaneClick = 1 << 30
    }
}
