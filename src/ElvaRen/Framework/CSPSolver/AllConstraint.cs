namespace ElvaRen.Framework.CSPSolver
{
    /// <summary>
    /// Accepts every complete assignment of the variables in a Solver.
    /// </summary>
    public class AllConstraint : Constraint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElvaRen.Framework.CSPSolver.AllConstraint"/> class.
        /// </summary>
        public AllConstraint()
        {
        }

        /// <summary>
        /// Holds only when no single variable is given, i.e. when the complete assignment is checked.
        /// </summary>
        /// <param name="solver">The solver being checked.</param>
        /// <param name="variable">The variable being narrowed, or null for a complete assignment.</param>
        /// <returns>True if no variable was given.</returns>
        public override bool Narrow(Solver solver, Variable variable)
        {
            // True only for the full-assignment check; any per-variable narrowing call returns
            // false.
            return variable == null;
        }
    }
}
