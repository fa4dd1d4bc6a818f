/*
 * Builds a score list under a UITable. Clear destroys every child row. AddScore creates a row from
 * the prefab, parents it, resets its transform, repositions the table and fills the row.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreTable : MonoBehaviour {
    public GameObject ScoreRowPrefab;

    private UITable table;

    void Awake() {
        table = GetComponent<UITable>();
    }
    
    public void Clear() {
        //Destroy previous score childs
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in transform) {
            children.Add(child.gameObject);
        }
        children.ForEach(child => Destroy(child));
    }

    public void AddScore(string _name, int _score, bool _isCurrent) {
        GameObject row = Instantiate(ScoreRowPrefab);
        row.transform.parent = transform;
        // Parenting keeps the world transform, so local position and scale are reset to match the
        // table.
        row.transform.localPosition = Vector2.zero;
        row.transform.localScale = Vector3.one;

        table.Reposition();
        row.GetComponent<ScoreEntryConfig>().Configure(_name, _score, _isCurrent);
    }
}
