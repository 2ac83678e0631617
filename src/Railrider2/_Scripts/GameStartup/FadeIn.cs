using UnityEngine;

public class FadeIn : MonoBehaviour
{
    /*** GameScene Variables ***/
    private Vector3 _scale;
    private float _startTime;

    /*** Private Methods ***/

    // Use this for initialization
    private void Start()
    {
        // Remember the authored scale, then start from zero.
        _scale = transform.localScale;
        transform.localScale = Vector3.zero;
        
        _startTime = Time.time;
    }

    // Update is called once per frame
    private void Update()
    {
        float deltaTime = Time.time - _startTime;
        // Grows linearly over one second from Start; e.g. at 0.5 s the scale is half the authored
        // one.
        if (deltaTime <= 1.0f)
        {
            transform.localScale = deltaTime * _scale;
        }
    }
}
