using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

namespace WarWings.Mediators
{
	// класс медиатор, выступает посредником между программной логикой и представлением сцены
    public class AppStartMediator : MediatorBase
    {
        public Text ReconnectingText; // ссылка на интерфейсный текст
        public List<Image> Stars; // ссылка на список изображений, используемых для показа звезд
        public Text StatusText;	// ссылка на интерфейсный текст
        /// <summary>
        /// Assigned in AdditionalAwake, which replaces any reference set in the scene.
        /// </summary>
        public TutorialManager TutorialManager;
        public GameObject UpdateGamePanel;
        public Text VersionText;

        /// <summary>
        /// Метод вызывается для подготовительных действий (перед начальными) программной логикой (контроллерами)
        /// </summary>
        protected override void AdditionalAwake()
        {
            // создаем менеджер обучения
            TutorialManager = new TutorialManager(this);
        }
    }
}
