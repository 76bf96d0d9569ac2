using UnityEngine;

namespace CardJackPot
{
    /// <summary>
    /// One playing card on the table; its rank runs from 2 to 14, the ace being 14.
    /// </summary>
    public class Card : MonoBehaviour
    {
        public int Rank;

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// Lays the card face down.
        /// </summary>
        public void RotateReversUp()
        {
            transform.localRotation = Quaternion.Euler(0, 0, 180);
        }

        /// <summary>
        /// Turns the card face up.
        /// </summary>
        public void PlayRotateAnimation()
        {
            if (animation != null)
                animation.Play();
            transform.localRotation = Quaternion.identity;
        }
    }
}
