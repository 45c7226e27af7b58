/*
 * Declares the UtilityTrans class in MelmeVex, which has no members.
 */
using Library;
using DataNetModule;
using MelmeVex;

namespace MelmeVex
{
	public class UtilityTrans
	{
	}
}
