using UnityEngine;

namespace Common._3dpControl
{
    // Base of the controls: the engine's Awake and Start reach them as OnAwake and OnStart.
    public abstract class Control : MonoBehaviour, IControl
    {
        public abstract bool UseStageEditor { get; set; }

        private void Awake()
        {
            this.OnAwake();
        }

        private void Start()
        {
            this.OnStart();
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnStart()
        {
        }

        // The engine's own message when the object is destroyed.
        protected virtual void OnDestroy()
        {
        }
    }
}
