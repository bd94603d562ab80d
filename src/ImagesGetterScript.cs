/*
 * Loads m_MaximumImages sprites from Resources into m_ImagesList at Start, and sets a static field
 * to this instance in Awake.
 */
using UnityEngine;

public class ImagesGetterScript : MonoBehaviour {

    public static ImagesGetterScript m_ImagesGetterController;
    [SerializeField] private int m_MaximumImages;

    [HideInInspector]
    public Sprite[] m_ImagesList;

    void Awake()
    {
        m_ImagesGetterController = this;
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            Debug.LogError("One Key Added!");
            GameUtility.GetGamePlayer().numofKeys++;
        }
	}

    void Start()
    {
        m_ImagesList = new Sprite[m_MaximumImages];
        for (int i = 0; i < m_MaximumImages; i++)
        {
            // With m_MaximumImages of 3, this loads Images/img_0, img_1 and img_2; a missing asset
            // leaves a null slot.
            string storeFileLocation = "Images/img_" + i.ToString();

            m_ImagesList[i] = Resources.Load<Sprite>(storeFileLocation);
        }
    }
}
