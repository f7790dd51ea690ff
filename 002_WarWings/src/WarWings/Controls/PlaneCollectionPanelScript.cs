/*
 * Builds a plane catalogue screen from the stored plane list. It shows one group of the level-1
 * planes the player already owns, then one group per rarity of level-1 planes they don't own. Each
 * group is a prefab instance placed under ContentTransform and filled by its
 * PlanesGroupController. Only the not-owned groups get PlaneItemClick as a callback, which the
 * controller can call to show the chest icons and the localized info text for that group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using MS.Data.Extensions;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;

namespace WarWings.Controls
{
    public class PlaneCollectionPanelScript : MyPanel
    {
        public Transform ContentTransform;
        public GameObject PlanesGroupPrefab;
        public GameObject ChestArea;
        public Image SmallChestIcon;
        public Image LargeChestIcon;
        public Image EliteChestIcon;

        /// <summary>
        /// Creates one group under ContentTransform. Passing false to SetParent keeps the prefab's
        /// local layout instead of its world position. infoLocKey and callback stay null for the
        /// owned group.
        /// </summary>
        private GameObject InstantiateGroup(Rarity rarity, List<Plane> planes, string groupName, bool isMyPlanes, string infoLocKey = null, Action<string, bool, bool, bool> callback = null)
        {
            var group = Instantiate(PlanesGroupPrefab);
            group.transform.SetParent(ContentTransform, false);
            group.GetComponent<PlanesGroupController>().UpdatePanel(Mediator, rarity, planes, isMyPlanes, groupName, infoLocKey, callback);
            return group;
        }

        public override void OpenPanel(List<object> parameters = null)
        {
            gameObject.SetActive(true);
            // Old groups are destroyed first so that reopening the panel does not stack duplicate
            // groups.
            foreach (Transform child in ContentTransform)
            {
                Destroy(child.gameObject);
            }
            // Ownership is matched by ModelId and only level 1 entries are taken, so a model
            // appears once if the catalogue holds one level-1 row for it.
            var myPlanes = Mediator.NetworkManager.Storage.Planes.Where(p => GameContext.Instance.Player.Planes.Exists(pl => pl.ModelId == p.ModelId) && p.PlaneLevel == 1).ToList();
            var myPlanesGroup = InstantiateGroup(Rarity.Rare, myPlanes, "planes_myplanes", true);
            foreach (var rarity in EnumExtensions.GetValues<Rarity>())
            {
                var notOwnplanes = Mediator.NetworkManager.Storage.Planes.Where(p => !GameContext.Instance.Player.Planes.Exists(pl => pl.ModelId == p.ModelId) && p.Rarity == rarity && p.PlaneLevel == 1).ToList();
                if (notOwnplanes.Any())
                {
                    // Empty rarities are skipped. Keys are built from the enum name: a rarity
                    // named Rare yields planes_Rareplanes and planes_Rareplanesinfo.
                    InstantiateGroup(rarity, notOwnplanes, $"planes_{rarity}planes", false, $"planes_{rarity}planesinfo", PlaneItemClick);
                }
            }
            // Raises the owned group by one world unit on y, after all groups have been created.
            myPlanesGroup.transform.position = new Vector3(myPlanesGroup.transform.position.x, myPlanesGroup.transform.position.y + 1, myPlanesGroup.transform.position.z);
        }

        public void UpdatePanel()
        {
        }

        public void PlaneItemClick(string infoLocKey, bool isShowSmallChest, bool isShowLargeChest, bool isShowEliteChest)
        {
            if (isShowSmallChest)
                SmallChestIcon.gameObject.SetActive(true);
            else
                SmallChestIcon.gameObject.SetActive(false);

            if (isShowLargeChest)
                LargeChestIcon.gameObject.SetActive(true);
            else
                LargeChestIcon.gameObject.SetActive(false);

            if (isShowEliteChest)
                EliteChestIcon.gameObject.SetActive(true);
            else
                EliteChestIcon.gameObject.SetActive(false);

            // The chest area is hidden when no chest is flagged. Otherwise it is shown with only
            // the flagged icons visible.
            if (!isShowSmallChest && !isShowLargeChest && !isShowEliteChest)
            {
                ChestArea.SetActive(false);
            }
            else
            {
                ChestArea.SetActive(true);
            }
            Mediator.PlanesGroupInfoPanel.Show(Mediator.Localize(infoLocKey));
        }
  }
}
