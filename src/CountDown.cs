/*
 * Plays a "3, 2, 1, GO!!!" countdown on a TextMesh. Each entry is shown for one second while the
 * text grows and fades out. Timing uses real time, so the countdown keeps running whatever the
 * time scale is. An index equal to the array length means idle. ResetCountDown starts from the
 * first entry, OnStartGame jumps straight to the last one, and Update sets IsCounting while an
 * entry is showing.
 */
using UnityEngine;

    public class CountDown : SingletonBehaviour<CountDown>
    {
        public bool IsCounting;

        public TextMesh CounterMesh;

        /// <summary>
        /// The empty first entry gives a blank second before "3" appears.
        /// </summary>
        private string[] CountdownStrings = { "", "3", "2", "1", "GO!!!" };

        private int CountdownIndex;
        public float fCountDownTimer;

        public int ToCameraDistance = 100;
        public int VerticalPossitionOffset = 1;

        private Color TextMaterialColor;

        Vector3 vDefaultFontSize = Vector3.zero; 
        
		private float _customDeltaTime;
		private float _prevRealTimeSinceStartup;

        public bool DEBUG_StartCount;
        public bool DEBUG_StartGame;

        void Awake()
        {
            CounterMesh = GetComponent<TextMesh>();

            TextMaterialColor = CounterMesh.renderer.sharedMaterial.GetColor("_Color");

            vDefaultFontSize = CounterMesh.transform.localScale;

            // Starts idle, so nothing shows until a countdown is started.
            CountdownIndex = CountdownStrings.Length;
        }

        void Start()
        {
			_prevRealTimeSinceStartup = Time.realtimeSinceStartup;
        }

        void Update()
        {
            // The delta is measured from realtimeSinceStartup, which Time.timeScale does not
            // affect.
            _customDeltaTime = Time.realtimeSinceStartup - _prevRealTimeSinceStartup;
            _prevRealTimeSinceStartup = Time.realtimeSinceStartup;

            // The debug flags run a single action and clear themselves; if both are set in the
            // same frame, a start count takes priority.
            if (DEBUG_StartCount)
            {
                ResetCountDown();
                DEBUG_StartCount = false;
            }
            else if (DEBUG_StartGame)
            {
                OnStartGame();
                DEBUG_StartGame = false;
            }

            if (CountdownIndex < CountdownStrings.Length)
            {
                UpdateCountDown();
                IsCounting = true;
            }
            else
            {
                IsCounting = false;
            }
        }

        void LateUpdate()
        {
        }

        private void CleanCountDown()
        {
            CountdownIndex = CountdownStrings.Length;
            fCountDownTimer = 0;
            TextMaterialColor.a = 0;
            CounterMesh.renderer.material.SetColor("_Color", TextMaterialColor);
        }

        private void ResetCountDown()
        {
            CountdownIndex = 0;
            fCountDownTimer = 0;
            TextMaterialColor.a = 0;
            CounterMesh.renderer.material.SetColor("_Color", TextMaterialColor);
        }

        private bool UpdateCountDown()
        {
            // Example: at timer 0.5 the text is 1.5 times its default scale with alpha 0.5; once
            // the timer reaches 1 the index advances and the timer restarts at 0, dropping any
            // excess.
            fCountDownTimer += _customDeltaTime;

            if (fCountDownTimer >= 1.0f)
            {
                CountdownIndex ++;
                fCountDownTimer = 0;
            }

            if (CountdownIndex < CountdownStrings.Length)
            {
                CounterMesh.text = CountdownStrings[CountdownIndex];
                CounterMesh.transform.localScale = vDefaultFontSize + vDefaultFontSize * fCountDownTimer;
                TextMaterialColor.a = 1.0f - Mathf.Clamp01(fCountDownTimer);
                CounterMesh.renderer.sharedMaterial.SetColor("_Color", TextMaterialColor);
                
                return true;
            }
            else
            {
                // Past the last entry the text is made fully transparent and false is returned.
                TextMaterialColor.a = 0;
                CounterMesh.renderer.sharedMaterial.SetColor("_Color", TextMaterialColor);
                return false;
            }
        }

        public void OnStartCountDown()
        {
            ResetCountDown();
        }

        public void OnStartGame()
        {
            ResetCountDown();
            // Only "GO!!!" is shown, for one second, before the countdown goes idle.
            CountdownIndex = CountdownStrings.Length - 1;
        }
    }
