/*
 * Moves an object left and right around its start x in random directions. `Start` fixes a band of
 * ±`moveRate`, a speed of `2 * moveRate / speedRate` and a random start offset and direction.
 * `Update` turns the direction around once x has passed a band edge.
 */
using UnityEngine;

public class HazeRandomMove : MonoBehaviour
{
    private float leftLimit = default(float);
    private float rightLimit = default(float);


    public float moveRate = 20f;
    public float speedRate = 3f;

    private bool moveLeft = default(bool);
    private float unitMove = default(float);

    void Start()
    {
        leftLimit = this.transform.localPosition.x - moveRate;
        rightLimit = this.transform.localPosition.x + moveRate;

        // Speed that crosses the full band in `speedRate` seconds. With the defaults: 2 * 20 / 3 ≈
        // 13.3 units per second.
        unitMove = 2 * moveRate / speedRate;

        // The integer `Random.Range` excludes its upper bound, so this returns 1 or 2 with equal
        // odds.
        int currentLeft = Random.Range(1, 3);
        if (currentLeft == 1)
        {
            moveLeft = true;
        }
        else
        {
            moveLeft = false;
        }


        // The +1 includes the upper bound, so the offset is a whole number from -20 to 20 with the
        // default rate.
        int randomPos = Random.Range(-Mathf.CeilToInt(moveRate), Mathf.CeilToInt(moveRate) + 1);
        Vector3 p = this.transform.localPosition;
        p.x = p.x + randomPos;
        this.transform.localPosition = p;

    }


    /// <summary>
    /// The direction flips only after the position has passed a limit, so it can go past the band
    /// by up to one frame's step.
    /// </summary>
    void Update()
    {
        if (this.transform.localPosition.x < leftLimit)
        {
            moveLeft = false;
        }
        else if (this.transform.localPosition.x > rightLimit)
        {
            moveLeft = true;
        }

        float tempUnit = unitMove;
        if (moveLeft == true)
        {
            tempUnit = -tempUnit;
        }

        Vector3 tempPos = this.transform.localPosition;

        tempPos.x = tempPos.x + Time.deltaTime * tempUnit;

        this.transform.localPosition = tempPos;
    }
}
