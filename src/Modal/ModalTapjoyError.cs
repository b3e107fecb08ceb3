/*
 * Declares an empty modal type that derives from ModalBase and adds no members.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

namespace Modal
{
	public class ModalTapjoyError : ModalBase
	{
	}
}
