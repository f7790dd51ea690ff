using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity.Upgrades;
using WarWings.Context;

/// <summary>
/// The fuse screen: the collection of the player's cards that no plane carries, and the slots the
/// chosen cards go to. Each opening starts with nothing chosen.
/// </summary>
public class FuseCardsPanelScript : MyPanel
{
    public CardCollection CardCollection;
    public FuseSlotsCollection FuseSlots;

    /// <summary>
    /// The slots come first: the collection asks them which cards are chosen when it draws.
    /// </summary>
    public override void OpenPanel(List<object> parameters = null)
    {
        gameObject.SetActive(true);
        FuseSlots.Init(Mediator, new List<PlayerUpgradeCard>());
        CardCollection.Init(Mediator, GameContext.Instance.Player.UpgradeCards.Where(c => c.PlayerPlaneId == 0).ToList());
    }
}
