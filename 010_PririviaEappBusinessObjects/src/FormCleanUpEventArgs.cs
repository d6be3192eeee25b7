/*
 * Declares a handler signature that takes plain EventArgs and carries no extra data.
 */
using System;

namespace Pririvia.Eapp.BusinessObjects
{
	public delegate void FormCleanUpEventHandler(object sender, System.EventArgs e);
}
