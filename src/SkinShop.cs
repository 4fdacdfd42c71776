/*
 * A Shop whose UseItem calls playerModel.ChangeModel.
 */
using Dralavel.Skin;
using UnityEngine;
using UnityEngine.UI;

public class SkinShop : Shop
{
	[SerializeField]
	private PlayerModel playerModel;
	public override void UseItem()
	{
		playerModel.ChangeModel();
	}
}
