/*
 * Polls the keyboard, gamepad buttons and analog axes every frame while started, and turns them
 * into one of four direction GameEvents. At most one direction is raised per frame, checked in the
 * order up, down, right, left. A diagonal input therefore raises only the first direction that
 * matches. StartController and StopController switch the polling on and off.
 */
using UnityEngine;

namespace MathMVP.Auxiliary
{
    public class Controller : MonoBehaviour
    {
        public GameEvent OnUpSelected;
        public GameEvent OnDownSelected;
        public GameEvent OnRightSelected;
        public GameEvent OnLeftSelected;
        public bool isStarted;

        private void Update()
        {
            if(isStarted)
                DetectButtonPress();
        }
        

        private void DetectButtonPress()
        {
            
            // Keys fire once, on release (GetKeyUp). GetButton and the axis checks are true on
            // every frame the input is held, so a held input raises the event each frame. An axis
            // counts only beyond 0.7 either way; a stick at 0.5 raises nothing.
            if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W) || 
                Input.GetButton("Y") || 
                (Input.GetAxis("Vertical") > 0.7f || Input.GetAxis("LS Vertical") > 0.7f || Input.GetAxis("RS Vertical") > 0.7f))
            {
                OnUpSelected.Raise();
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S) ||
                     Input.GetButton("A") || 
                     (Input.GetAxis("Vertical") < -0.7f || Input.GetAxis("LS Vertical") < -0.7f  || Input.GetAxis("RS Vertical") < -0.7f))
            {
                OnDownSelected.Raise();
            }
            else if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D) ||
                     Input.GetButton("B") ||
                     (Input.GetAxis("Horizontal") > 0.7f || Input.GetAxis("LS Horizontal") > 0.7f || Input.GetAxis("RS Horizontal") > 0.7f))
            {
                OnRightSelected.Raise();
            }
            else if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A) ||
                     Input.GetButton("X") ||
                     (Input.GetAxis("Horizontal") < -0.7f  || Input.GetAxis("LS Horizontal") < -0.7f || Input.GetAxis("RS Horizontal") < -0.7f))
            {
                OnLeftSelected.Raise();
            }
            
        }

        public void StartController()
        {
            isStarted = true;
        }
        public void StopController()
        {
            isStarted = false;
        }
    }
}
