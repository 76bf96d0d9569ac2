/*
 * Menu button with a model list and an animation type; touching it does nothing.
 */
using UnityEngine;

public class ModelSelector : MenuButton
{
    public GameObject[] models;
    public EAnimsType changeDirectory;

    public override void OnTouch()
    {
    }
}
