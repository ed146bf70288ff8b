/*
 * Menu component that adds no behaviour beyond MenuBase.
 */
using UnityEngine;

public class Menu_Test : MenuBase {}
