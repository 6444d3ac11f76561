/*
 * Three-part currency with component-wise addition and subtraction.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Currency
{
    //the value of the currency type
    public int collectables;
    public int stars;
    public int coins;

    public Currency()
    {
        collectables = 0;
        coins = 0;
        stars = 0;
    }

	/// <summary>
	/// Argument order is collectables, coins, stars, which differs from the field declaration
	/// order.
	/// </summary>
	public Currency(int collectable = 0, int coins = 0, int stars =0)
	{
        this.collectables = collectable;
		this.coins = coins;
        this.stars = stars;
    }

    //implement + operator
    public static Currency operator + (Currency c1, Currency c2)
    {
        return new Currency(c1.collectables + c2.collectables, c1.coins + c2.coins, c1.stars + c2.stars);
    }

    /// <summary>
    /// There is no clamping, so the result can go negative.
    /// </summary>
    public static Currency operator - (Currency c1, Currency c2)
    {
        return new Currency(c1.collectables - c2.collectables, c1.coins - c2.coins, c1.stars - c2.stars);
    }
}
