using UnityEngine;

namespace TavernGame
{
    class ToDelete:MonoBehaviour
    {
        private bool _switcher = true;
        public Light LightObject;  

        void Update()
        {
            if (Input.GetKeyUp(KeyCode.Space))   
            {
                _switcher = !_switcher;

                // Every Space key release makes sure this object has a directional Light with
                // hard shadows.
                Light lShadows = gameObject.GetComponent<Light>();
                if (lShadows == null)
                    lShadows = gameObject.AddComponent<Light>();
                lShadows.type = LightType.Directional;
                lShadows.shadows = LightShadows.Hard;
            }
            
        }


    }
}
