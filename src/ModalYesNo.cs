/*
 * A yes/no dialog. ShowWindow sets the message, stores the answer handler and shows the dialog.
 * Each button hides it and then passes true or false to the stored handler.
 */
using System;
using UnityEngine;

public class ModalYesNo : MonoBehaviour
{
    [SerializeField]
    private UILabel _messageLabel;

    private Action<bool> _answerHandler;

    public void ShowWindow(string message, Action<bool> answerHandler)
    {
        _messageLabel.text = message;
        _answerHandler = answerHandler;
        gameObject.SetActive(true);
    }

    public void OnYes()
    {
        // Hiding comes before the handler runs, so a handler that calls ShowWindow again leaves
        // the dialog visible.
        HideModal();
        if (_answerHandler != null)
        {
            _answerHandler(true);
        }
    }

    public void OnNo()
    {
        HideModal();
        if (_answerHandler != null)
        {
            _answerHandler(false);
        }
    }

    private void HideModal()
    {
        gameObject.SetActive(false);
    }
}
