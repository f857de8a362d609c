// A stand-in of the Unity engine's UI, so that the game scripts build and run here: a Text is drawn
// by printing it.
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string content = "";

        public string text
        {
            get { return content; }
            set
            {
                content = value;
                Console.WriteLine(name + ": " + value);
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public int value;
    }
}
