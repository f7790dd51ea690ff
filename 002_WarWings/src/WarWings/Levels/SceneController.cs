/*
 * Hands out scene names and, as a side effect, keeps a back-navigation history. Reading any
 * scene-name property records that scene as current and pushes the old current scene onto
 * UsedScenes, and GetPrevScene walks back through it. Since recording happens on every get,
 * reading a property just to compare or log it also changes the history. Setters change only the
 * stored name, not the history. All state is static, so the whole app shares one history.
 */
using System.Collections.Generic;
using System.Linq;

namespace WarWings.Levels
{
    public static class SceneController
    {
        /// <summary>
        /// Visited scenes, oldest first, with no duplicates. The current scene is held in
        /// CurrentScene, not in this list.
        /// </summary>
        private static IList<string> UsedScenes = new List<string>();

        /// <summary>
        /// Null until the first property read, so the first scene read is never pushed into the
        /// history.
        /// </summary>
        private static string CurrentScene = null;

        /// <summary>
        /// Kept apart from m_MainScreenScene, so setting MainScreenScene does not change what
        /// GetPrevScene falls back to.
        /// </summary>
        private static string DefaultScene = "MainScreen";

        private static string m_AppStartScene = "AppStart";

        private static string m_TutorialScene = "MainTutorial";

        private static string m_BombTutorialScene = "BombTutorial";

        private static string m_MainScreenScene = "MainScreen";

        private static string m_WhatsNewScene = "WhatsNew";

        /// <summary>
        /// This field is public, and reading it directly skips the history recording that the
        /// SettingsScene property does.
        /// </summary>
        public static string m_SettingsScene = "SettingsScreen";

        private static string m_BanksScene = "BankScreen";

        private static string m_SquadScene = "SquadScreen";

        private static string m_LobbyScene = "LobbyScreen";

        private static string m_CreateJoinScene = "CreateJoinRoomScreen";

        private static string m_EnteRoomScene = "EnterRoomScreen";

        private static string m_SpawnScene = "SpawnScreen";

        private static string m_teamMatchScene = "TeamMatchScreen";

        private static string m_deathMatchScene = "DeathMatchScreen";

        private static string m_ReSpawnScene = "ReSpawnScreen";

        private static string m_ResultScene = "ResultScreen";

        private static string m_SkipTimerScene = "SkipTimerScreen";

        /// <summary>
        /// Every getter below records its scene through OnSceneChange before returning the name.
        /// </summary>
        public static string AppStartScene
        {
            get
            {
                OnSceneChange(m_AppStartScene);
                return m_AppStartScene;
            }
            set
            {
                m_AppStartScene = value;
            }
        }

        public static string TutorialScene
        {
            get
            {
                OnSceneChange(m_TutorialScene);
                return m_TutorialScene;
            }
            set
            {
                m_TutorialScene = value;
            }
        }


        public static string BombTutorialScene
        {
            get
            {
                OnSceneChange(m_BombTutorialScene);
                return m_BombTutorialScene;
            }
            set
            {
                m_BombTutorialScene = value;
            }
        }


        public static string MainScreenScene
        {
            get
            {
                OnSceneChange(m_MainScreenScene);
                return m_MainScreenScene;
            }
            set
            {
               m_MainScreenScene = value;
            }
        }

        public static string WhatsNewScene
        {
            get
            {
                OnSceneChange(m_WhatsNewScene);
                return m_WhatsNewScene;
            }
            set
            {
                m_WhatsNewScene = value;
            }
        }

        public static string SettingsScene
        {
            get
            {
                OnSceneChange(m_SettingsScene);
                return m_SettingsScene;
            }
            set
            {
                m_SettingsScene = value;
            }
        }

        public static string BanksScene
        {
            get
            {
                OnSceneChange(m_BanksScene);
                return m_BanksScene;
            }
            set
            {
                m_BanksScene = value;
            }
        }

        public static string SquadScene
        {
            get
            {
                OnSceneChange(m_SquadScene);
                return m_SquadScene;
            }
            set
            {
                m_SquadScene = value;
            }
        }



        public static string LobbyScene
        {
            get
            {
                OnSceneChange(m_LobbyScene);
                return m_LobbyScene;
            }
            set
            {
                m_LobbyScene = value;
            }
        }

        public static string CreateJoinScene
        {
            get
            {
                OnSceneChange(m_CreateJoinScene);
                return m_CreateJoinScene;
            }
            set
            {
                m_CreateJoinScene = value;
            }
        }


        public static string EnterRoomScene
        {
            get
            {
                OnSceneChange(m_EnteRoomScene);
                return m_EnteRoomScene;
            }
            set
            {
                m_EnteRoomScene = value;
            }
        }

        public static string SpawnScene
        {
            get
            {
                OnSceneChange(m_SpawnScene);
                return m_SpawnScene;
            }
            set
            {
                m_SpawnScene = value;
            }
        }



        public static string TeamMatchScene
        {
            get
            {
                OnSceneChange(m_teamMatchScene);
                return m_teamMatchScene;
            }
            set
            {
                m_teamMatchScene = value;
            }
        }

        public static string DeathMatchScene
        {
            get
            {
                OnSceneChange(m_deathMatchScene);
                return m_deathMatchScene;
            }
            set
            {
                m_deathMatchScene = value;
            }
        }

        public static string ReSpawnScene
        {
            get
            {
                OnSceneChange(m_ReSpawnScene);
                return m_ReSpawnScene;
            }
            set
            {
                m_ReSpawnScene = value;
            }
        }

        public static string ResultScene
        {
            get
            {
                OnSceneChange(m_ResultScene);
                return m_ResultScene;
            }
            set
            {
                m_ResultScene = value;
            }
        }

        public static string SkipTimerScene
        {
            get
            {
                OnSceneChange(m_SkipTimerScene);
                return m_SkipTimerScene;
            }
            set
            {
                m_SkipTimerScene = value;
            }
        }

        /// <summary>
        /// Re-reading the current scene adds nothing, while switching pushes the old one. The
        /// comparison is case-sensitive. If a setter stored null, reading that property throws once
        /// any scene is current.
        /// </summary>
        private static void OnSceneChange(string currentScene)
        {
            if (CurrentScene != null)
            {
                if (!currentScene.Equals(CurrentScene))
                {
                    UsedScenes.Add(CurrentScene);
                }
            }
            CurrentScene = currentScene;
            // Example: reading Main, Lobby, Main, Squad gives [Main, Lobby, Main], which is
            // reduced to [Lobby, Main]. Going back then returns Main.
            DeleteDuplicates();
        }

        /// <summary>
        /// Because each name appears at most once, the history never grows beyond the number of
        /// distinct scene names.
        /// </summary>
        private static void DeleteDuplicates()
        {
            // Each name is kept at its last position, so a revisited scene moves to the end.
            UsedScenes = new List<string>(UsedScenes.AsEnumerable().Reverse().Distinct().Reverse());
        }

        /// <summary>
        /// Pops the newest entry and makes it current. With an empty history it returns
        /// DefaultScene and leaves CurrentScene unchanged.
        /// </summary>
        public static string GetPrevScene()
        {
            // Example: history [Lobby, Main] with Squad current returns Main, makes it current and
            // leaves [Lobby]. Squad is not pushed, so there is no forward step.
            string lastScene = UsedScenes.LastOrDefault();
            if (lastScene != null)
            {
                CurrentScene = lastScene;
                // Remove deletes the first match, which is the last entry because names are
                // unique.
                UsedScenes.Remove(lastScene);
            }
            else
            {
                // The caller still gets a scene, but CurrentScene keeps its old value, so that
                // scene is pushed at the next recorded switch.
                return DefaultScene;
            }

            return lastScene;
        }
    }
}
