/*
 * Root controller for the role-creation menu, with no members beyond MenuRootController.
 */
using UnityEngine;

public class UIMenuRoleCreate : MenuRootController
{
}
