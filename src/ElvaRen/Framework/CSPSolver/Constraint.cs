namespace ElvaRen.Framework.CSPSolver
{
	/// <summary>
	/// Constrains the values of a Variable instance to a Domain;
	/// </summary>
    public abstract class Constraint
    {
		/// <summary>
		/// A convenience method, despite the fact that most instances of Constraint won't require it.
		/// </summary>
		public virtual bool Narrow(Solver solver, Variable variable)
		{
			// The default result is false, so a constraint that does not override this fails both
			// per-variable and complete checks.
			return false;
		}
	}
}
