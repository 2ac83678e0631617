/*
 * Runs trailer scenes through commands that take a string name. Start indexes the objects array by
 * GameObject name, and the handlers use that name to trigger an animation, activate or deactivate
 * an object tree, or start random particle bursts under a parent. Fog start and end distances can
 * be set directly or ramped each frame while their flags are on. Update also quits the application
 * on Escape.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrailerManager : MonoBehaviour {
    public GameObject[] objects;
    private Dictionary<string, GameObject> trailerObjects;
    public float minRandSeconds = 2.0f;
    public float maxRandSeconds = 4.0f;

	// Use this for initialization
	void Start () {
        trailerObjects = new Dictionary<string, GameObject>();

        for( int i = 0; i < objects.Length; ++i )
        {
            if( objects[i] != null )
            {
                // Keys are GameObject names, so two entries with the same name make Dictionary.Add
                // throw and stop Start; null slots are skipped.
                trailerObjects.Add( objects[i].name, objects[i] );    
            }
        }
	}

    void OnTriggerAnimation( string objName )
    {
        // Empty or unknown names are ignored instead of throwing.
        if( !string.IsNullOrEmpty( objName ) && trailerObjects.ContainsKey( objName ) )
        {
            // DontRequireReceiver lets the message reach objects that have no OnTriggerAnim
            // handler without logging an error.
            trailerObjects[objName].SendMessage( "OnTriggerAnim", SendMessageOptions.DontRequireReceiver );
        }
    }

    void OnEnableObject( string objName )
    {
        if( !string.IsNullOrEmpty( objName ) && trailerObjects.ContainsKey( objName ) )
        {
            trailerObjects[objName].ActivateRecursively();
        }
    }

    void OnDisableObject( string objName )
    {
        if( !string.IsNullOrEmpty( objName ) && trailerObjects.ContainsKey( objName ) )
        {
            trailerObjects[objName].DeactivateRecursively();
        }
    }

    void SetFogStart( float start )
    {
        RenderSettings.fogStartDistance = start;
    }

    void SetFogEnd( float end )
    {
        RenderSettings.fogEndDistance = end;
    }

    private float incStartFogRate = 0.0f;
    private float incEndFogRate = 0.0f;
    private bool incStartFog = false;
    private bool incEndFog = false;

    /// <summary>
    /// The rate is in distance units per second, because Update adds rate * deltaTime each frame. A
    /// rate of 5 moves the fog start 5 units per second at any frame rate, and a negative rate
    /// pulls it closer.
    /// </summary>
    void StartFogStartIncrement( float rate )
    {
        incStartFog = true;
        incStartFogRate = rate;
    }

    void EndFogStartIncrement()
    {
        incStartFog = false;
    }

    void StartFogEndIncrement( float rate )
    {
        incEndFog = true;
        incEndFogRate = rate;
    }

    void EndFogEndIncrement()
    {
        incEndFog = false;
    }

    private bool updateParticles = false;
    private ParticleSystem[] particles;
    private float randSeconds = 0.0f;
    void OnEnableRandomEmitters( string parentObj )
    {
        if( !string.IsNullOrEmpty( parentObj ) && trailerObjects.ContainsKey( parentObj ) )
        {
            trailerObjects[parentObj].active = true;
            // This activates only the parent; the child particle systems found here form the pool
            // that Update draws from.
            particles = trailerObjects[parentObj].GetComponentsInChildren<ParticleSystem>();
            updateParticles = true;
        }
    }

    // Update is called once per frame
    void Update () {
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            Application.Quit();
        }

        // user enabled
        if( incStartFog )
        {
            RenderSettings.fogStartDistance += incStartFogRate * Time.deltaTime;
        }

        if( incEndFog )
        {
            RenderSettings.fogEndDistance += incEndFogRate * Time.deltaTime;
        }

        if( updateParticles )
        {
            // One system is chosen every minRandSeconds to maxRandSeconds seconds; the integer
            // Random.Range excludes its upper bound, so the index stays inside the array.
            if( particles.Length > 0 && randSeconds <= 0.0f )
            {
                randSeconds = Random.Range( minRandSeconds, maxRandSeconds );
                int index = Random.Range( 0, particles.Length );
                if( particles[index].gameObject.active )
                {
                    particles[index].Emit( 1 );
                }
                else // kickstart it
                {
                    // An inactive system is activated instead of emitting, so that pick produces
                    // no particle.
                    particles[index].gameObject.ActivateRecursively();
                }
            }
            else
            {
                randSeconds -= Time.deltaTime;
            }
        }
	}
}
