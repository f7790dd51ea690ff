/*
 * On start, initializes GameContext services and then immediately loads the app start scene, so
 * this scene only passes through.
 */
using WarWings.Context;
using WarWings.Levels;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WarWings.SceneControllers
{
    public class CompanyLogoController : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            GameContext.Instance.InitializeServices();
            SwitchScene();
        }

        void SwitchScene()
        {
            SceneManager.LoadScene(SceneController.AppStartScene);
        }
    }
}
