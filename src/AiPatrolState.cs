/*
 * Drives one bot each update. It re-rolls a random heading every 2 to 5 seconds, chases the
 * nearest opponent within 10 units if there is one, and fires at most once a second when facing
 * within 20 degrees of that opponent.
 */
using UnityEngine;

public class AiPatrolState
{
    public Vector3 randomMovementVector;

    private const float attackRange = 10f;

    private AiController aiController;

    private float nextDirectionTime;

    private float nextFireTime;

    public AiPatrolState(AiController aiController)
    {
        this.aiController = aiController;
    }

    public void UpdateState()
    {
        PlayerController player = aiController.playerController;
        if (Time.time >= nextDirectionTime)
        {
            nextDirectionTime = Time.time + Random.Range(2f, 5f);
            // The heading is drawn in the xy plane and stored with y moved into the z slot. Move
            // receives the chase vector in the same (x, 0, y) form.
            Vector2 direction = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.forward) * Vector3.right;
            randomMovementVector = new Vector3(direction.x, 0f, direction.y);
        }
        PlayerController opponent = FindNearestOpponent(player);
        if (opponent == null)
        {
            player.Move(randomMovementVector);
            return;
        }
        Vector2 toOpponent = opponent.transform.position - player.transform.position;
        player.Move(new Vector3(toOpponent.x, 0f, toOpponent.y));
        // The bot's facing is taken as the character's down vector, and that is what the 20-degree
        // check compares against.
        Vector2 facing = -player.characterTransform.up;
        if (Time.time >= nextFireTime && Vector2.Angle(facing, toOpponent) < 20f)
        {
            nextFireTime = Time.time + 1f;
            player.Fire();
        }
    }

    private PlayerController FindNearestOpponent(PlayerController player)
    {
        PlayerController nearest = null;
        // Starting from the attack range means only an opponent closer than 10 units can be
        // chosen. With none in range, the result is null.
        float nearestDistance = attackRange;
        foreach (PlayerController other in GameManager.instance.playerList)
        {
            float distance = Vector2.Distance(other.transform.position, player.transform.position);
            // The bot itself, inactive players and non-opponents are all skipped.
            if (other != player && other.gameObject.activeInHierarchy && IsOpponent(player, other) && distance < nearestDistance)
            {
                nearest = other;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    /// <summary>
    /// In Teams mode, opponents have a different team colour, and in Tag mode a different tag
    /// colour. Every other mode treats all players as opponents.
    /// </summary>
    private bool IsOpponent(PlayerController player, PlayerController other)
    {
        switch (GameManager.instance.currentGameMode)
        {
            case GameManager.GameMode.Teams:
                return other.currentTeamModeColor != player.currentTeamModeColor;
            case GameManager.GameMode.Tag:
                return other.currentTagModeColor != player.currentTagModeColor;
            default:
                return true;
        }
    }
}
