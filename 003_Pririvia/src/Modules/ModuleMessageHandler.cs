/*
 * Declares the handler signature for module messages carrying ModuleMessageArgs.
 */
namespace Pririvia.Modules
{
	public delegate void ModuleMessageHandler(object sender, ModuleMessageArgs e);
}
