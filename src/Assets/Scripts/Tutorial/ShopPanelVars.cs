/*
 * Holds the shop UI's inspector-assigned references as one serializable group, with no behaviour
 * of its own. Each shop category gets a ShopPanel record that bundles its image, content holder,
 * item buttons and transforms, scroll view, animator and on-screen position. Alongside these sit
 * the shared title, close button, item-detail text fields, stat holders, category colors and buy
 * button.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class ShopPanelVars
{
    public enum ShopPanelType {Default, Farm, Fun, Water, Land, Item };

    /// <summary>
    /// Being a struct, assigning one panel to CurrentShopPanel copies type and onScreenPosition,
    /// while the lists and Unity components inside stay shared references to the same objects.
    /// </summary>
    [System.Serializable]
    public struct ShopPanel
    {
        public ShopPanelType type;
        public Image image;
        public Transform contentHolder;
        public List<ShopPanelButton> items;
        public List<Transform> itemTransforms;
        public Vector3 onScreenPosition;
        public ScrollRect contentScroller;
        public Animator animator;
    }

    public ShopPanel CurrentShopPanel;
    public ShopPanel defaultPanel;
    public ShopPanel farmPanel;
    public ShopPanel funPanel;
    public ShopPanel waterPanel;
    public ShopPanel landPanel;
    public ShopPanel itemPanel;
    public ShopPanel sectionPanel;

    public Transform ShopTitleTransform;
    public Transform ShopCloseButtonTransform;
    public TextMeshProUGUI currentPanelText;

    public TextMeshProUGUI ItemNameUI;
    public TextMeshProUGUI ItemDescUI;
    public TextMeshProUGUI ItemCostUI;
    public TextMeshProUGUI ItemGiveFoodAmountUI;
    public TextMeshProUGUI ItemGiveWaterAmountUI;
    public TextMeshProUGUI ItemGiveSpaceAmountUI;
    public TextMeshProUGUI ItemGiveHappyAmountUI;
    public TextMeshProUGUI ItemGiveEggQualityAmountUI;
    public TextMeshProUGUI ItemGiveEggStorageAmountUI;

    public GameObject ShopItemPrefab;
    public Color FarmColor;
    public Color FunColor;
    public Color WaterColor;
    public Color LandColor;

    public RectTransform ItemGiveFoodHolderUI;
    public RectTransform ItemGiveWaterHolderUI;
    public RectTransform ItemGiveSpaceHolderUI;
    public RectTransform ItemGiveHappyHolderUI;
    public RectTransform ItemGiveIncubationHolderUI;
    public RectTransform ItemGiveEggQualityHolderUI;
    public RectTransform ItemGiveEggStorageHolderUI;
    public ShopPanelBuyButton ItemBuyButton;

    public int selectedBuildingID;

}
