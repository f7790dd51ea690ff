/*
 * Drives one hangar building. Init records the mediator, index, team and starting health, finds
 * the LabelPoint child, and spawns a hidden health label on the mediator's canvas, plus an
 * optional bomb-target marker. Each frame, Update projects LabelPoint to the screen and shows the
 * label only while that point is on screen. Damage goes through SetHealth, which lowers the health
 * kept by the label. On destruction the hangar clears its destroyed-event subscribers and removes
 * its label.
 */
using UnityEngine;
using WarWings.Context;
using WarWings.Mediators;
using MS.Data.Entity;
using MS.Data;

namespace WarWings.BuildingsControllers
{
    public class HangarController : MonoBehaviour
    {
       
        public ushort Health;
        public ushort CurrentHealth;
        public byte BuildingUniqueIndex;
        public GameObject Mast;
        public GameObject NameTextPointer;
        public Team Team;
        [HideInInspector]
        public GameObject LabelPoint;
        [HideInInspector]
        public GameObject BuldingLabelObject;
        protected GamePlayScreenMediator Mediator;
        private Animator _animator;
        private MarkerController Marker;
        public GameEvent<GameObject> HangarDestroyedEvent = new GameEvent<GameObject>();
        
        void Start()
        {
            if (Mast != null)
                _animator = Mast.GetComponentInChildren<Animator>();
        }
        
        /// <summary>
        /// Must run before Update can show a label. Health is truncated to ushort, e.g. 250.7
        /// becomes 250, while the label receives the unrounded float, passed twice.
        /// </summary>
        public void Init(GamePlayScreenMediator mediator, byte index, float health, Team team, bool showBombMeMarker = false)
        {
            Mediator = mediator;
            BuildingUniqueIndex = index;
            Team = team;
            Health = (ushort)health;
         
            var labelPoint = transform.Find("LabelPoint");
            // A missing LabelPoint child throws here, so neither the label nor the marker gets
            // created.
            if (labelPoint == null)
                throw new System.Exception("labelPoint was not found for hangar");
            LabelPoint = labelPoint.gameObject;

            
            var newLabel = Instantiate(Mediator.BuildingLabelPrefab,
                Mediator.CanvasTransform, false);
            // Needs GameContext's MatchContext with GameParameters already set.
            var isEnemy = GameContext.Instance.MatchContext.IsEnemy(Team);
            newLabel.GetComponent<BuildingLabel>().Init(health, health, isEnemy);
            newLabel.SetActive(false);
            BuldingLabelObject = newLabel;
           
            if (showBombMeMarker)
            {
                var bombTarget = Instantiate(mediator.BombTargetPrefab, mediator.CanvasTransform, false);
                Marker = bombTarget.GetComponent<MarkerController>();
                Marker.Init(mediator, NameTextPointer, "bomb_me", true, false);
            }
        }

        public void StartAnimation()
        {
            if (Mast != null)
                _animator.SetBool("WireCut", true);
        }

        public void SetHealth(ushort damage)
        {
            if (BuldingLabelObject != null)
            {
                // Health is read from and written to the label, not this component's CurrentHealth
                // field. Working in float lets the result go negative before the clamp, e.g. 120 -
                // 200 = -80 becomes 0.
                float remainingHealth = BuldingLabelObject.GetComponent<BuildingLabel>().CurrentHealth -
                                        damage;
                if (remainingHealth < 0)
                    remainingHealth = 0;
                BuldingLabelObject.GetComponent<BuildingLabel>().SetHealth(remainingHealth);
            }
        }
        
        void Update()
        {
            if (BuldingLabelObject != null)
            {
                var position = Camera.main.WorldToScreenPoint(LabelPoint.transform.position);

                // A ten-pixel margin beyond each screen edge keeps a label showing just past the
                // border.
                if (position.x > -10 && position.x < Screen.width + 10 &&
                    position.y > -10 && position.y < Screen.height + 10)
                {
                    BuldingLabelObject.SetActive(true);
                    BuldingLabelObject.transform.position = position;
                }
                else
                    BuldingLabelObject.SetActive(false);
            }
        }

        void OnDestroy()
        {
            HangarDestroyedEvent.Clear();
            Destroy(BuldingLabelObject);
        }
    }
}
