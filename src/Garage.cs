/*
 * Root of the garage screen. On Awake it prepares its panel and show room with the current skin
 * info, then hides itself. Show and Hide toggle this object and forward to both children.
 */
using Dralavel;
using UnityEngine;
using HyperCasual.Ads;

public class Garage : MonoBehaviour
{
    [SerializeField] private GaragePanel garagePanel;
    [SerializeField] private ShowRoom showRoom;

    private void Awake()
    {
        Prepare();
    }

    public void Prepare()
    {
        var info = SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkinInfo();

        garagePanel.Prepare(info);
        showRoom.Prepare(info);
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        garagePanel.Show();
        showRoom.Show();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        garagePanel.Hide();
        showRoom.Hide();
    }
}
