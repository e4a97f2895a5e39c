using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the editor card prefab's delete button: deletes the card it belongs to.
/// A wired call can only carry a fixed argument, so this hands deleteCard the card's own name.
/// </summary>
public class DeleteCardButton : MonoBehaviour
{
    public CardEditor editor;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => editor.deleteCard(transform.parent.GetComponent<CardScript>().pictureNumber));
    }
}
