/*
 * Runs the start-up screen: it resets connection state and subscribes to connection and storage
 * events, then sends an initialization request once the server connects. The reply fills the
 * shared GameContext with the player, game-mode incomes and daily goals. Daily goals are flagged
 * as changed by comparing their serialized bytes with a copy saved in persistent storage. A
 * storage update check follows, and either storage outcome initializes the purchaser, whose
 * callback loads the main or tutorial scene. Each frame, the connection manager's current step is
 * mirrored into star icons, a status text and a reconnecting label.
 */
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.DailyGoals;
using System;
using System.Collections.Generic;
using System.IO;
using WarWings.Context;
using WarWings.Extensions;
using WarWings.Helpers;
using WarWings.Levels;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WarWings.Controllers
{
    public class AppStartController : ControllerBase<AppStartMediator>
    {
        public string DefaultName;
        /// <summary>
        /// Name of the file under Application.persistentDataPath that holds the daily goals as last
        /// saved, so a later launch can tell whether they changed.
        /// </summary>
        private string DailyFileName = "dailydata.txt";

        private void ServerOnConnected()
        {
            // The reply is handled by getOrCreatePlayerSuccess.
            Mediator.NetworkManager.SendToServer(new InitializationRequest(), true, getOrCreatePlayerSuccess);
        }

        /// <summary>
        /// Layout is an int32 count, then for each goal an int32 length and its bytes; a null goal
        /// is written as length 0, and a null or empty list as a single 0. Two goals of 5 and 3
        /// bytes give 4+4+5+4+3 = 20 bytes. The output is compared byte by byte, so any change to
        /// this layout makes every saved file count as changed.
        /// </summary>
        private byte[] SerializeDailies(List<GoalForPlayer> goals)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                if (goals != null && goals.Count > 0)
                {
                    bw.Write(goals.Count);
                    for (int i = 0; i < goals.Count; i++)
                    {
                        if (goals[i] == null)
                        {
                            bw.Write(0);
                        }
                        else
                        {
                            var buffer = goals[i].Serialize();
                            bw.Write(buffer.Length);
                            bw.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
                else
                    bw.Write(0);
                // Flushes the writer so all buffered data is in the stream before ToArray copies
                // it.
                bw.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Removes any previous file before writing the new serialized bytes.
        /// </summary>
        private void SaveDailyHashToFile(List<GoalForPlayer> goals)
        {
            if (File.Exists(Application.persistentDataPath + "/" + DailyFileName))
            {
                File.Delete(Application.persistentDataPath + "/" + DailyFileName);
            }
            File.WriteAllBytes(Application.persistentDataPath + "/" + DailyFileName, SerializeDailies(goals));
        }

        /// <summary>
        /// Arrays of different length are unequal. Otherwise the loop stops at the first differing
        /// byte, and the arrays are equal only if it reaches the end. Two empty arrays count as
        /// equal.
        /// </summary>
        public bool Equality(byte[] first, byte[] second)
        {
            if (first.Length == second.Length)
            {
                int i = 0;
                while (i < first.Length && (first[i] == second[i]))
                {
                    i++;
                }
                if (i == first.Length)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports a change when the file is missing, when reading it throws, or when its bytes
        /// differ from the current serialization, so the first launch always reports a change.
        /// </summary>
        private bool IsDailyHashChanged(List<GoalForPlayer> goals)
        {
            if (!File.Exists(Application.persistentDataPath + "/" + DailyFileName))
            {
                return true;
            }
            try
            {
                var bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + DailyFileName);
                var currentBytes = SerializeDailies(goals);
                if (!Equality(bytes, currentBytes))
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }


        private void onconnectedToMaster()
        {
        }

        /// <summary>
        /// A successful reply is treated as an InitializationResponse; a failed one throws with the
        /// server's message.
        /// </summary>
        private void getOrCreatePlayerSuccess(MsOperationResponse operationResponse)
        {
            if (operationResponse.Success)
            {
                var response = (operationResponse as InitializationResponse);
                GameContext.Instance.Player = response.Player;
                GameContext.Instance.GameModeIncomes = response.GameModeIncomes;
                // Goals are replaced only when the reply has at least one, so an empty list leaves
                // the previous GameContext value in place.
                if (response.DailyGoals != null && response.DailyGoals.Count > 0)
                {
                    GameContext.Instance.DailyGoals = response.DailyGoals;
                    var hash = response.DailyGoals.GetSequenceHashCode();
                    if (IsDailyHashChanged(response.DailyGoals))
                    {
                        // Sets the "DailyChanges" preference to 1 and saves the new bytes, so the
                        // next launch with the same goals reports no change.
                        PlayerPrefs.SetInt("DailyChanges", 1);
                        SaveDailyHashToFile(response.DailyGoals);
                    }
                }

                GameContext.Instance.Player.CurrentPhotonUserId = Mediator.NetworkManager.PhotonUserId;
                Mediator.ConnectionManager.PlayerReceived = true;
                // Unregistering first stops repeated initialization from leaving the stat handler
                // registered more than once.
                Mediator.NetworkManager.UnregisterEventHandler(GameContext.Instance.StatEventReceived);
                Mediator.NetworkManager.RegisterEventHandler(MsProgressOperationSubCode.SendStat, GameContext.Instance.StatEventReceived);

                // The storage is built for the player just received. The storage event handlers
                // subscribed in AdditionalAwake carry the start-up on from here.
                Mediator.NetworkManager.Storage = new MsStorage(Mediator.NetworkManager, GameContext.Instance.Player);
                Mediator.NetworkManager.Storage.CheckUpdates();
            }
            else
            {
                throw new Exception(operationResponse.Message);
            }
        }

        /// <summary>
        /// Passed as the callback to InitializePurchaser, so purchases are marked initialized
        /// before a scene is chosen.
        /// </summary>
        private void loadMainScene()
        {
            Mediator.ConnectionManager.PurchasesInitialized = true;
            // Players who have not completed the Main tutorial step go to the tutorial
            // scene.
            if (Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.Main))
            {
                SceneManager.LoadScene(SceneController.MainScreenScene);
            }
            else
            {
                SceneManager.LoadScene(SceneController.TutorialScene);
            }
        }

        private void storageUpdated()
        {
            MyLogger.Log("Storage update successful");
            Mediator.ConnectionManager.StorageUpdated = true;
            GameContext.Instance.InitializePurchaser(Mediator.NetworkManager.Storage.ShopItems, loadMainScene);
        }

        /// <summary>
        /// Follows the same path as storageUpdated; only the log text differs.
        /// </summary>
        private void storageIsUpToDate()
        {
            MyLogger.Log("Storage is up to date");
            Mediator.ConnectionManager.StorageUpdated = true;
            GameContext.Instance.InitializePurchaser(Mediator.NetworkManager.Storage.ShopItems, loadMainScene);
        }


        /// <summary>
        /// Any storage update failure logs the operation subcode and message, then drops the
        /// connection.
        /// </summary>
        private void operationFailed(MsOperationResponse response)
        {
            MyLogger.LogError(string.Format("Operation {0} failed: {1}", response.OperationSubCode, response.Message));
            Mediator.NetworkManager.Disconnect();
        }

        /// <summary>
        /// Called by ControllerBase.Awake after the mediator is force-awoken. Existing connections
        /// and step progress are cleared before handlers are attached, so the progress display
        /// starts from zero.
        /// </summary>
        protected override void AdditionalAwake()
        {
            Mediator.UpdateGamePanel.SetActive(false);
            Mediator.ConnectionManager.CloseAllConnections();
            Mediator.ConnectionManager.ResetSteps();
            Mediator.VersionText.text = Application.version;
            Mediator.ConnectionManager.OnGameNeedToBeUpdated.Subscribe(UpdateGame);
            Mediator.ConnectionManager.OnConnected.Subscribe(ServerOnConnected);

            Mediator.NetworkManager.OnStorageIsUpToDateEvent.Subscribe(storageIsUpToDate);
            Mediator.NetworkManager.OnStorageUpdateSuccessfulEvent.Subscribe(storageUpdated);
            Mediator.NetworkManager.OnStorageUpdateFailedEvent.Subscribe(operationFailed);
            // Requires a scene object named "SoundManager" that carries a SoundManager component.
            GameObject.Find("SoundManager").GetComponent<SoundManager>().Init();
        }

        /// <summary>
        /// Shows the panel asking the player to update when the connection manager raises
        /// OnGameNeedToBeUpdated.
        /// </summary>
        void UpdateGame()
        {
            Mediator.UpdateGamePanel.SetActive(true);
        }

        private void Update()
        {
            UpdateStars(Mediator.ConnectionManager.GetCurrentStep());
            Mediator.StatusText.text = Mediator.ConnectionManager.GetCurrentStepString();
            // The label is toggled only when its state differs from IsReconnecting, which avoids
            // setting it on every frame.
            if (Mediator.ConnectionManager.IsReconnecting && !Mediator.ReconnectingText.enabled)
            {
                Mediator.ReconnectingText.enabled = true;
            }

            if (!Mediator.ConnectionManager.IsReconnecting && Mediator.ReconnectingText.enabled)
            {
                Mediator.ReconnectingText.enabled = false;
            }
        }

        /// <summary>
        /// Stars are counted from 1. With 5 stars and index 2, stars 1 and 2 are enabled and 3 to 5
        /// disabled; index 0 disables all of them.
        /// </summary>
        public void UpdateStars(byte index)
        {
            for (byte i = 1; i <= Mediator.Stars.Count; i++)
            {
                if (i <= index)
                {
                    Mediator.Stars[i - 1].enabled = true;
                }
                else
                {
                    Mediator.Stars[i - 1].enabled = false;
                }
            }
        }

        /// <summary>
        /// Removes exactly the five handlers added in AdditionalAwake.
        /// </summary>
        public void OnDestroy()
        {
            Mediator.ConnectionManager.OnConnected.Unsubscribe(ServerOnConnected);
            Mediator.NetworkManager.OnStorageIsUpToDateEvent.Unsubscribe(storageIsUpToDate);
            Mediator.NetworkManager.OnStorageUpdateSuccessfulEvent.Unsubscribe(storageUpdated);
            Mediator.NetworkManager.OnStorageUpdateFailedEvent.Unsubscribe(operationFailed);
            Mediator.ConnectionManager.OnGameNeedToBeUpdated.Unsubscribe(UpdateGame);
        }

        /// <summary>
        /// Opens the game's store page through Application.OpenURL.
        /// </summary>
        public void UpdateClick()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.flightgame");
        }
    }
}
