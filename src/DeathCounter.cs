/*
 * Revive panel that slides between hideOffset and showOffset on its local y. While shown, a timer
 * drains from CountTime and the progress bar drains with it. When the time runs out it asks
 * NGuiHud to start the end animation. OnShow fills the labels according to whether the player can
 * afford the revive, and OnHide stops the timer and slides the panel away.
 */
using UnityEngine;






    public class DeathCounter : MonoBehaviour
    {
        public float CountTime = 10.0f;
        public float panelShowTime = 2.0f;

        public float hideOffset = 5.0f;

        private float _countTimer;
        private float _panelShowTimer;

        public UILabel counterMesh;
        public UILabel immortalCounter;
        public UISprite timeLeftProgressBar;

        Vector3 localPosition = Vector3.zero;

        public bool isShown = false;

        public float showOffset;

        public UILabel InfoText1;
        public UILabel InfoText2;

        public bool NoDiamonds;
        
        void Awake()
        {
            // The panel starts in the hidden position.
            localPosition = transform.localPosition;
            localPosition.y = hideOffset;
            transform.localPosition = localPosition;
        }

        void Start()
        {
            
        }

        // Update is called once per frame

        void Update()
        {
            if (isShown)
            {
                // Example: with CountTime 10, after 2.5 seconds the fill is 0.75; once the timer
                // is at or below zero, StartEndAnimation is called on each frame while the panel
                // stays shown.
                _countTimer -= Time.deltaTime;
                timeLeftProgressBar.fillAmount = _countTimer / CountTime;

                if (_countTimer <= 0)
                {
                    SingletonBehaviour<NGuiHud>.Instance.StartEndAnimation();
                }
            }
        }

        public void OnShow(bool noDiamonds, int toRevive)
        {
            NoDiamonds = noDiamonds;

            if (!noDiamonds)
            {
                // The counter label shows the current diamond count; in the branch below it is
                // blank.
                immortalCounter.text = UserData.upgradeLevel_diamonds.ToString();

                _panelShowTimer = panelShowTime;
                _countTimer = CountTime;
                timeLeftProgressBar.fillAmount = 1;
                // The current position is read again so that only y changes when the panel is
                // shown.
                localPosition = transform.localPosition;

                InfoText1.text = "Use " + toRevive + "# to Revive?";
                InfoText2.text = "Revie";
            }
            else
            {
                immortalCounter.text = string.Empty;

                _panelShowTimer = panelShowTime;
                _countTimer = CountTime;
                timeLeftProgressBar.fillAmount = 1;
                localPosition = transform.localPosition;

                // Shows the shortfall; for example, with 5 needed and 2 held the label reads "Buy
                // 3# more to revive!".
                InfoText1.text = "Buy " + (toRevive - UserData.upgradeLevel_diamonds) + "# more to revive!";
                InfoText2.text = "Buy";
            }

            localPosition.y = showOffset;
            transform.localPosition = localPosition;

            isShown = true;
        }

        public void OnHide()
        {
            isShown = false;

            // Only y is changed, so the panel keeps the x and z it had when shown.
            localPosition.y = hideOffset;

            transform.localPosition = localPosition;
        }
    }
