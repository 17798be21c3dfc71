/*
 * Scatters food over the game area. The first Initialize creates foodCount foods, creates
 * xpFoodCountPerPlayer inactive XP foods for each listed player and starts a repeating respawn.
 * Every call then places all food at random spots. Every foodRespawnTime seconds, any food that
 * has been deactivated is placed again.
 */
using System.Collections.Generic;
using UnityEngine;

public class FarmManager : MonoBehaviour
{
    public static FarmManager instance;

    public GameObject foodTemplate;

    public XpFood xpFoodTemplate;

    public int foodCount;

    public int xpFoodCountPerPlayer;

    public float foodRespawnTime;

    private List<GameObject> foods = new List<GameObject>();

    private bool isInitialized;

    public FarmManager()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Initialize()
    {
        // Later calls skip creation, so the pools and the repeating respawn are never duplicated,
        // and only players in playerList at the first call get XP foods.
        if (!isInitialized)
        {
            isInitialized = true;
            for (int i = 0; i < foodCount; i++)
            {
                foods.Add(Instantiate(foodTemplate, Vector2.zero, Quaternion.identity, transform));
            }
            for (int i = 0; i < GameManager.instance.playerList.Count; i++)
            {
                for (int j = 0; j < xpFoodCountPerPlayer; j++)
                {
                    XpFood xpFood = Instantiate(xpFoodTemplate, Vector2.zero, Quaternion.identity, transform);
                    xpFood.gameObject.SetActive(false);
                    GameManager.instance.playerList[i].myXpFoods.Add(xpFood);
                }
            }
            InvokeRepeating("RespawnEatenFood", foodRespawnTime, foodRespawnTime);
        }
        for (int i = 0; i < foods.Count; i++)
        {
            PutFood(foods[i]);
        }
    }

    private void RespawnEatenFood()
    {
        for (int i = 0; i < foods.Count; i++)
        {
            if (!foods[i].activeSelf)
            {
                PutFood(foods[i]);
            }
        }
    }

    private void PutFood(GameObject food)
    {
        int[] areaRangeX = GameManager.instance.areaRangeX;
        int[] areaRangeY = GameManager.instance.areaRangeY;
        // Casting to float selects the float Random.Range, so any point from -40 to 40 on each
        // axis is possible.
        food.transform.position = new Vector2(Random.Range((float)areaRangeX[0], areaRangeX[1]), Random.Range((float)areaRangeY[0], areaRangeY[1]));
        food.SetActive(true);
    }
}
