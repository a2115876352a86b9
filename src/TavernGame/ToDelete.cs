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

                // Every Space key release adds one more directional Light with hard shadows to
                // this object.
                Light lShadows = gameObject.AddComponent<Light>();
                lShadows.type = LightType.Directional;
                lShadows.shadows = LightShadows.Hard;
            }
            
        }


    }
}
