// Ce fichier contient les classes suivantes :
// WDClasse

namespace WL
{
	/// <summary>
	/// Cloning always gives null here, so callers must not rely on getting a copy back.
	/// </summary>
	public class WDClasse : WDObjet
	{
		public override ushort eGetTypeWL()
		{
			return 37;
		}
		public override WDObjet pclGetClone()
		{
			return null;
		}
	}
}
