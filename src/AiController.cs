/*
 * Links a bot to its PlayerController and its single patrol state. Initialize makes that state
 * current, and OnDeath clears it to null.
 */
using UnityEngine;

public class AiController : MonoBehaviour
{
    public PlayerController playerController;

    public AiPatrolState patrolState;

    public AiPatrolState currentState;

    public AiController()
    {
        patrolState = new AiPatrolState(this);
    }

    public void Initialize()
    {
        currentState = patrolState;
    }

    public void OnDeath()
    {
        currentState = null;
    }
}
