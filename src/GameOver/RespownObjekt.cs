using UnityEngine;

namespace GameOver
{
    /// <summary>
    /// Puts its object back where it stood at Awake and stops its Rigidbody.
    /// </summary>
    public class RespownObjekt : MonoBehaviour
    {
        private Vector3 _startPosition;
        private Rigidbody _rb;

        private void Awake()
        {
            _startPosition = transform.position;
            _rb = GetComponent<Rigidbody>();
        }

        public void Respown()
        {
            transform.position = _startPosition;
            _rb.velocity = Vector3.zero;
        }
    }
}
