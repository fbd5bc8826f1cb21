using UnityEngine;

public class CCScrollTest : MonoBehaviour {
    public CCListItem CCItemPrefab;
    public CCScrollList TestList;
    public int ReserveCount = 50;

    // Use this for initialization
    void Start () {
	    // Fills the list with ReserveCount entries labelled "0" upward, so 50 gives "0".."49".
	    for(var i = 0 ; i < ReserveCount ; i ++)
        {
          TestList.AddData(i.ToString());  
        }
	}
	
	// Update is called once per frame
    void Update () {
	
	}
}
