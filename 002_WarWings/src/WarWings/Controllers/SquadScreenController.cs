/*
 * Drives the squad selection screen: on awake it lists the player's repaired planes as tiles, lets
 * the player move up to MaxPlanesSelect of them into a row of selected slots, and starts a match
 * once three are chosen. Clicking a tile toggles its plane between the collection and the row. The
 * row is rebuilt from the static SelectedPlanes list each time and padded with empty slots. In
 * fireteam play, Go sends a ready request and waits. Server events for joining, leaving or
 * readiness replace GameContext.Instance.Fireteam and call CheckIsReady, which loads the lobby
 * once every member is ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using MS.Data.Entity.Stats;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Levels;
using WarWings.Mediators;

namespace WarWings.Controllers
{
	public class SquadScreenController : ControllerBase<SquadScreenMediator>
	{
		/// <summary>
		/// Static, so shared by every instance of this controller; InitSquadGrid replaces it with
		/// an empty list each time the screen awakes, and its order is the order shown in the
		/// selected row.
		/// </summary>
		private static List<PlayerPlane> SelectedPlanes;
		
		private static List<PlayerPlane> AllPlanes;
		
		/// <summary>
		/// Cap on selections enforced by OnPlaneCollectionItemClick, while FillEmptyPlanes and
		/// OnGoClick count against 3.
		/// </summary>
		public int MaxPlanesSelect;
		
		private void PlayUISound()
		{
			this.Mediator.UIClick.Play();
		}
		
		private void InitSquadGrid()
		{
			SelectedPlanes = new List<PlayerPlane>();
			
			// Seconds since the player data was last refreshed, truncated to whole seconds, used
			// to age each repair timer without waiting for a new update.
			int delta = (int)(DateTime.Now - GameContext.Instance.LastPlayerUpdateTime).TotalSeconds;
			
			// Keeps only planes whose repair would have finished by now: 120 seconds remaining at
			// the last update and 150 elapsed gives -30, so the plane is listed, while 200
			// remaining gives 50 and it is left out.
			AllPlanes = new List<PlayerPlane>(GameContext.Instance.Player.Planes
				.Where(p => p.RepairSecondsRemaining - delta <= 0));
			
			this.AddAllPlanes();
		}
		
		private void AddAllPlanes()
		{
			foreach (PlayerPlane plane in AllPlanes)
			{
				this.AddPlaneToPlanesGrid(plane);
			}
		}

		private void AddPlaneToPlanesGrid(PlayerPlane plane)
		{
			GameObject itemObject = Instantiate<GameObject>(this.Mediator.PlayerPlanesCollectionItem);
			
			itemObject.GetComponent<PlanesCollectionItem>().PlaneImage.sprite = this.Mediator.GetPlaneImageFromResourceByPlaneId(plane.PlaneId);
			
			itemObject.transform.SetParent(this.Mediator.PlayerPlanesCollection.transform, false);
			
			PlanesCollectionItem item = itemObject.GetComponent<PlanesCollectionItem>();
			
			// The tile keeps the PlayerPlane, which IsDisabled, DisablePlaneInCollection and
			// EnablePlaneInCollection later read back to find the tile by Id.
			item.SetPlane(null, plane);
			
			item.SetMethodToInvokeOnClick(this.OnPlaneCollectionItemClick);
		}

		private void EnablePlaneInCollection(PlayerPlane plane)
		{
			foreach (Transform child in this.Mediator.PlayerPlanesCollection.transform)
			{
				PlanesCollectionItem item = child.GetComponent<PlanesCollectionItem>();
				// Tiles are matched by the player's plane Id, so of two planes of one model only
				// this one's tile changes.
				if (item.GetSelectedPlane().Id == plane.Id)
				{
					item.Enable();
					break;
				}
			}
		}
		
		/// <summary>
		/// Плитка коллекции самолетов была активирована
		/// Необходимо добавить выбранный самолет в ряд и отключить триггер в коллекции
		/// </summary>
		/// <param name="plane"></param>
		private void OnPlaneCollectionItemClick(PlayerPlane plane)
		{
			this.PlayUISound();
			
			// A checked tile means the plane is already in the row, so clicking it again
			// deselects; an unchecked tile is added unless the row already holds MaxPlanesSelect
			// planes, in which case the click only plays the sound.
			if (!this.IsDisabled(plane))
			{
				if (SelectedPlanes.Count >= this.MaxPlanesSelect)
				{
					return;
				}
				
				SelectedPlanes.Add(plane);
				
				this.RedrawSelectedPanel();
				
				this.DisablePlaneInCollection(plane);
				
				return;
			}
			
			this.OnDeselectingPlane(plane);
		}

		
		/// <summary>
		/// Самолет был специально прожат в списке выставленных
		/// </summary>
		/// <param name="plane"></param>
		private void OnDeselectingPlane(PlayerPlane plane)
		{
			// Reached both from a tile click and from a selected-row item, which
			// RedrawSelectedPanel hands this method as its click callback.
			this.PlayUISound();
			
			SelectedPlanes.Remove(plane);
			
			this.RedrawSelectedPanel();
			
			this.EnablePlaneInCollection(plane);
		}

		/// <summary>
		/// Проверяем, что не добавляем один и тот же самолет в список используемых
		/// </summary>
		/// <param name="plane"></param>
		/// <returns></returns>
		private bool IsDisabled(PlayerPlane plane)
		{
			foreach (Transform child in this.Mediator.PlayerPlanesCollection.transform)
			{
				PlanesCollectionItem item = child.GetComponent<PlanesCollectionItem>();
				// The first tile whose plane Id matches decides; no match returns false, which the
				// click handler treats as not yet selected.
				if (item.GetSelectedPlane().Id == plane.Id)
				{
					return item.IsChecked;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Отключает возможность по второму клику на самолет перейти в ряд
		/// </summary>
		/// <param name="plane"></param>
		private void DisablePlaneInCollection(PlayerPlane plane)
		{
			foreach (Transform child in this.Mediator.PlayerPlanesCollection.transform)
			{
				PlanesCollectionItem item = child.GetComponent<PlanesCollectionItem>();
				if (item.GetSelectedPlane().Id == plane.Id)
				{
					item.Disable();
						
					break;
				}
			}
		}

		private void RedrawSelectedPanel()
		{
			// Clears the whole row and rebuilds it from SelectedPlanes, so the row follows the
			// list order instead of being patched per click.
			foreach (Transform child in this.Mediator.SelectedPlanesCollection.transform)
			{
				Destroy(child.gameObject);
			}
						
			foreach (PlayerPlane plane in SelectedPlanes)
			{
				GameObject selectedPlaneItem = Instantiate<GameObject>(this.Mediator.SelectedPlanesCollectionItem);

				Sprite sprite = this.Mediator.GetPlaneImageFromResourceByPlaneId(plane.PlaneId);

				selectedPlaneItem.transform.SetParent(this.Mediator.SelectedPlanesCollection.transform, false);
				
				selectedPlaneItem.GetComponent<SelectedPlanes>()
					.ShowSelectedPlane(sprite, plane.Plane.UiName, plane, this.OnDeselectingPlane);
			}

			this.FillEmptyPlanes();
		}
		
		
		/// <summary>
		/// Создаем заглушки в ряду выставленных самолетов, количество которых соответствует разнице между необходимым количеством и уже созданным
		/// </summary>
		private void FillEmptyPlanes()
		{
			// Pads the row to three slots: with one plane selected, 3 - 1 = 2 empty slots are
			// added; at three or more, count is zero or negative and the loop adds none.
			int count = 3 - SelectedPlanes.Count();
			
			for (int i = 0; i < count; i++)
			{
				Instantiate<GameObject>(this.Mediator.EmptyPlaneSlot).transform.SetParent(this.Mediator.SelectedPlanesCollection.transform, false);
			}
		}
		
		private void HandleSelectionEnd()
		{
			
		}
		
		/// <summary>
		/// Новый член сквада присоединился
		/// </summary>
		/// <param name="eventBody"></param>
		public void PlayerJoinedFireteamReceived(byte[] eventBody)
		{
			PlayerJoinedFireteamEvent e = PlayerJoinedFireteamEvent.Deserialize(eventBody);
			
			// The event carries the full member list, which replaces the stored one instead of
			// being merged.
			GameContext.Instance.Fireteam = e.FireteamMembers;
			
			this.CheckIsReady();
		}
		
		
		/// <summary>
		/// Член сквада отсоединился
		/// </summary>
		/// <param name="eventBody"></param>
		public void PlayerLeftFireteamReceived(byte[] eventBody)
		{
			PlayerLeftFireteamEvent e = PlayerLeftFireteamEvent.Deserialize(eventBody);
			
			GameContext.Instance.Fireteam = e.FireteamMembers;
			
			this.CheckIsReady();
		}
		
		
		/// <summary>
		/// Сообщение от сервера о готовности игрока к запуску матча
		/// </summary>
		/// <param name="eventBody"></param>
		public void PlayerIsReadyToStartMatch(byte[] eventBody)
		{
				PlayerIsReadyToStartMatchEvent e = PlayerIsReadyToStartMatchEvent.Deserialize(eventBody);

				GameContext.Instance.Fireteam = e.FireteamMembers;
				
				this.CheckIsReady();
		}
		
		
		/// <summary>
		/// Кнопка "Назад" была нажата
		/// </summary>
		public void OnBackClick()
		{
			this.PlayUISound();
			
			SceneManager.LoadScene(SceneController.MainScreenScene);
		}
		
		/// <summary>
		/// Кнопка "Начать" была нажата
		/// </summary>
		public void OnGoClick()
		{
			this.PlayUISound();
			
			// With fewer than three selected, only the warning is shown; nothing is stored or
			// sent.
			if (SelectedPlanes.Count < 3)
			{
				this.Mediator.BadPlanesCount.Show("");
				return;
			}

			// Stored before either the scene change or the ready request, so the lobby receives
			// the squad in both solo and fireteam play.
			GameContext.Instance.InitPlayerPlaneCollection(SelectedPlanes);
			
			if (!GameContext.Instance.IsFireteamPlay())
			{
				SceneManager.LoadScene(SceneController.LobbyScene);
				return;
			}
			
			PlayerIsReadyToStartMatchRequest request = new PlayerIsReadyToStartMatchRequest
			{
				UserId = this.Mediator.NetworkManager.PhotonUserId
			};
			
			this.Mediator.NetworkManager.SendToServer(request, true);
			
			// Counts members not yet flagged ready in the stored list, e.g. three members with one
			// ready shows 2; the server's ready event later refreshes that list and calls
			// CheckIsReady.
			int showCount = GameContext.Instance.Fireteam.Count(f => !f.IsReady);
			
			// Disabled after sending, so a further click cannot repeat the ready request.
			this.Mediator.ButtonGo.interactable = false;
			this.Mediator.BUttonGoText.text = this.Mediator.Localize("waiting_for").Replace("{0}", showCount.ToString());
		}

		public void OnBanksClicked()
		{
			this.PlayUISound();
			
			SceneManager.LoadScene(SceneController.BanksScene);
		}

		public void OnSettingsClicked()
		{
			this.PlayUISound();
			
			SceneManager.LoadScene(SceneController.SettingsScene);
		}

		public void OnPlayWithFriendsClick()
		{
			this.PlayUISound();
			
			SceneManager.LoadScene(SceneController.CreateJoinScene);
		}


		/// <summary>
		/// Все члены команды готовы, можно начинать матч
		/// </summary>
		public void CheckIsReady()
		{
			// A null Fireteam makes this a no-op.
			if (GameContext.Instance.Fireteam == null)
			{
				return;
			}
			
			// An empty member list gives Any as false and so loads the lobby.
			if (GameContext.Instance.Fireteam.Any(m => !m.IsReady))
			{
				return;
			}
			
			SceneManager.LoadScene(SceneController.LobbyScene);
		}
		
		#region ControllerMethods

		protected override void AdditionalAwake()
		{
			// OnDestroy unregisters these same three delegates, so each registration here needs
			// its counterpart there.
			this.Mediator.NetworkManager.RegisterEventHandler(MsProgressOperationSubCode.PlayerJoinedFireteam, this.PlayerJoinedFireteamReceived);
			this.Mediator.NetworkManager.RegisterEventHandler(MsProgressOperationSubCode.PlayerLeftFireteam, this.PlayerLeftFireteamReceived);
			this.Mediator.NetworkManager.RegisterEventHandler(MsProgressOperationSubCode.PlayerIsReadyToStartMatch, this.PlayerIsReadyToStartMatch);
			
			this.InitSquadGrid();
			// SelectedPlanes is still empty here, so this adds three empty slots to the row.
			this.FillEmptyPlanes();

			if (GameContext.Instance.IsFireteamPlay())
			{
				this.Mediator.BUttonGoText.text = this.Mediator.Localize("button_go_ready");
			}
			else
			{
				this.Mediator.BUttonGoText.text = this.Mediator.Localize("button_go_go");
			}
			
		}

		private void OnDestroy()
		{
			this.Mediator.NetworkManager.UnregisterEventHandler(this.PlayerJoinedFireteamReceived);
			this.Mediator.NetworkManager.UnregisterEventHandler(this.PlayerLeftFireteamReceived);
			this.Mediator.NetworkManager.UnregisterEventHandler(this.PlayerIsReadyToStartMatch);
		}

		#endregion

	}
}
