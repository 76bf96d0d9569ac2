/*
 * Bends the world by writing one shared offset vector (_QOffset) and one distance (_Dist) into
 * every material found in Awake whose shader is on a fixed list. While playing, alive, outside the
 * bonus level and with the player moving sideways, Update drifts offset.x toward random horizontal
 * targets. It also eases offset.y toward zero after ResetCurve or toward the saved baseline while
 * curving, and then writes both values to the materials. SetGameCurve saves the current offset as
 * that baseline, which BeginCurve and Restart return to. Only materials loaded at Awake are
 * affected.
 */
using UnityEngine;
using System.Collections.Generic;



    [ExecuteInEditMode]
    public class CurvatureManager : SingletonBehaviour<CurvatureManager>
    {
        [System.Serializable]
        public class CurveParameters
        {
            /// <summary>
            /// Min and Max bound the horizontal target, ChangeCurveSpeed scales the per-frame step
            /// on both axes, and Distance is written to _Dist.
            /// </summary>
            public float MaxHorizontal = 30f;
            public float MinHorizontal = -30f;
            public float ChangeCurveSpeed = 1f;
            public float Distance = 30f;
        }

        public CurveParameters Parameters;

        public Vector4 offset = Vector4.zero;
        public Vector4 DEBUG_offset = Vector4.zero;
        /// <summary>
        /// Baseline offset saved by SetGameCurve; it is the vertical target while curving and the
        /// value that Restart and BeginCurve restore.
        /// </summary>
        private Vector4 prevOffset = Vector4.zero;
        private List<Material> materials;
        public float nextChangeTimer;        

        /// <summary>
        /// Target for offset.x; once offset.x reaches it exactly, Update picks a new one.
        /// </summary>
        public float nextHorizontalCurve;
        /// <summary>
        /// Holds the sign of the horizontal motion, -1 or +1, and does not hold a position.
        /// </summary>
        private float horizontalStartPosition;
        public float currentSpeed;

        public bool DEBUG_UpdateCurve;

        public bool DisableDinamicCurvature;


        /// <summary>
        /// The timer counts down from resetTime while offset.y eases from currentY to zero.
        /// </summary>
        private float resetingCurveTimer;
        private float resetTime;
        private float currentY;

        private bool isCurving;
        private int CurveSickness;

        void Awake()
        {
            materials = new List<Material>();
            // FindObjectsOfTypeAll also returns loaded assets that are not in any scene, so prefab
            // materials are included.
            var allMaterial = Resources.FindObjectsOfTypeAll(typeof(Material));
            foreach (Material material in allMaterial)
            {
                if (material.shader.name == "Custom/Curved lightmapped" ||
                    material.shader.name == "Custom/bend lm spec" ||
                    material.shader.name == "Custom/bend spec" ||
                    material.shader.name == "Custom/bend lm spec lmPower" ||
                    material.shader.name == "Custom/Bend Additive" ||
                    material.shader.name == "Custom/Bend multiply" ||
					material.shader.name == "Custom/TorvivioShader" ||
                    material.shader.name == "QuantumTheory/CubeMapBendSpecLMCut" ||
                    material.shader.name == "Custom/bend unlit transparent" ||
                    material.shader.name == "Custom/bend unlit transparent fog" ||
                    material.shader.name == "Custom/Bend transparent" ||
                    material.shader.name == "Custom/Bend Transparent" ||
                    material.shader.name == "Custom/Bend Unlit" ||
                    material.shader.name == "Custom/Bend Unlit LM" ||
                    material.shader.name == "Custom/Bend Unlit Transparent" ||
					material.shader.name == "Hidden/GlobalFog" ||
					material.shader.name == "Custom/Bend Unlit RimLight")
                {
                    materials.Add(material);
                }
            }
            // Starts with no bend applied.
            SetCurve(new Vector4(0, 0, 0, 0));
        }
        void Start()
        {
            
        }
        void Update()
        {
            if(!DisableDinamicCurvature)
            if (Application.isPlaying && !SingletonBehaviour<CharacterManager>.Instance.IsDead && !SingletonBehaviour<WorldManager>.Instance.BonusLevelEnabled)
            {
                // Without sideways movement the curve freezes and nothing is written this frame.
                if (PlayerMove.PlayerDx == 0)
                    return;



                #region X Lerp

                // Example with Min -30 and Max 30, starting at 0: a fair coin moves the target to
                // +15 or -15. From 30 a further +15 is clamped back to 30, which already equals
                // offset.x, so a new pick follows on the next frame.
                if (nextHorizontalCurve == offset.x)
                {
                    var r = WorldManager.Random.NextDouble();

                    if (r > 0.5)
                    {
                        nextHorizontalCurve += Parameters.MaxHorizontal * 0.5f;

                        if (nextHorizontalCurve > Parameters.MaxHorizontal)
                        {
                            nextHorizontalCurve = Parameters.MaxHorizontal;
                        }
                    }
                    else
                    {
                        nextHorizontalCurve += Parameters.MinHorizontal * 0.5f;
                        if (nextHorizontalCurve < Parameters.MinHorizontal)
                        {
                            nextHorizontalCurve = Parameters.MinHorizontal;
                        }
                    }

                    if (nextHorizontalCurve < offset.x)
                    {
                        horizontalStartPosition = -1f;
                    }
                    else
                    {
                        horizontalStartPosition = 1f;
                    }
                    
                }


                if (nextHorizontalCurve != offset.x)
                {
                    // Lerp(x, x + dir, t) equals x + dir * t, with t clamped to [0, 1]; at 60 fps
                    // and speed 1 each step is about 0.0167, so moving 15 units takes about 15
                    // seconds.
                    float t = Time.deltaTime * Parameters.ChangeCurveSpeed;
                    
                    offset.x = Mathf.Lerp(offset.x, offset.x + horizontalStartPosition, t);
                    // Overshoot is clamped to the target so the exact equality above can trigger
                    // the next pick.
                    if (horizontalStartPosition == -1)
                    {
                        if (offset.x < nextHorizontalCurve)
                        {
                            offset.x = nextHorizontalCurve;
                        }
                    }
                    else if (offset.x > nextHorizontalCurve)
                    {
                        offset.x = nextHorizontalCurve;
                    }
                }

                #endregion

                #region Y Lerp

                if (resetingCurveTimer > 0)
                {
                    // The easing is sine-shaped: t is 0 at the start (y equals currentY),
                    // sin(pi/4) ≈ 0.707 halfway through, and approaches 1 as the timer runs out.
                    float t = Mathf.Sin(((Mathf.PI / 2) * (1f - (resetingCurveTimer / resetTime))));
                    offset.y = Mathf.Lerp(currentY, 0, t);
                    resetingCurveTimer -= Time.deltaTime;
                }

                if (isCurving && offset.y != prevOffset.y)
                {
                    // Moves offset.y toward the baseline by deltaTime times speed per frame,
                    // snapping to it once within 0.01.
                    int t = offset.y > prevOffset.y ? -1 : 1;

                    offset.y = Mathf.Lerp(offset.y, offset.y + t, Time.deltaTime * Parameters.ChangeCurveSpeed);

                    if (Mathf.Abs(offset.y - prevOffset.y) < 0.01f)
                    {
                        offset.y = prevOffset.y;
                    }
                }


                #endregion

                SetCurve(offset);
                SetDistance(Parameters.Distance);
            }

        }

        public void SetGameCurve()
        {
            SetCurve(offset);
            SetDistance(Parameters.Distance);

            // The horizontal target is set equal to the current x, so the next Update immediately
            // picks a fresh target from here.
            nextHorizontalCurve = offset.x;
			prevOffset = offset;
        }

	    public void Restart()
	    {
		    // Only the materials are set back to the baseline; offset itself is left unchanged.
		    SetCurve(prevOffset);
	    }

        private float GetHorizontalCurve()
        {
            var r = WorldManager.Random.NextDouble();
            // A uniform value in [Min, Max); for example r = 0.25 with ±30 gives -15.
            return (float)r * (Parameters.MaxHorizontal - Parameters.MinHorizontal) + Parameters.MinHorizontal;
        }

        public void SetCurve(Vector4 value)
        {
            foreach (var material in materials)
            {
                material.SetVector("_QOffset", value);
            }
        }

        public void ResetCurve(float time)
        {
            // The timer starts only if no reset is running, so repeated calls do not restart the
            // easing, although currentY is resampled on each call.
            if (resetingCurveTimer <= 0)
            {
                resetTime = time;
                resetingCurveTimer = time;
            }

            currentY = offset.y;
            isCurving = false;
        }

        public void ContinueCurve()
        {
            isCurving = true;
        }

        public void BeginCurve()
        {
            isCurving = true;
            // Restores the whole baseline, including x, and resumes vertical easing.
            offset = prevOffset;
        }

        private void SetDistance(float value)
        {

            foreach (var material in materials)
            {
                material.SetFloat("_Dist", value);
            }
        }

        private void OnDestroy()
        {
            // Leaves the shared materials unbent once this object is destroyed.
            SetCurve(new Vector4(0, 0, 0, 0)); 
        }

    }
