namespace ElvaRen.Framework.CSPSolver
{
    /// <summary>
    /// Forces variables passed to Constraint instance constructor to be unique (only outputs to results if variables do not share the same value).
    /// </summary>
    public class UniqueConstraint : Constraint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElvaRen.Framework.CSPSolver.UniqueConstraint"/> class.
        /// Ensures that the passed variables are unique.
        /// </summary>
        public UniqueConstraint()
        {
        }

        /// <summary>
        /// Reduces the domains of the variables in the given Solver based upon whether the Constraint can hold true. If any
        /// of the domains are empty, we've hit a dead-end in the solver, and need to backtrack in attempts to find a solution.
        /// </summary>
        /// <param name="solver">The solver whose variable domains should be reduced.</param>
        /// <returns>True if the Solver is still solvable (a solution hasn't been narrowed out). False if a dead-end has been
        /// reached.</returns>
        public override bool Narrow(Solver solver, Variable variable)
        {
            bool result = false;

            // Only variables currently on the solver stack have an enumerator, and the variable
            // being narrowed is skipped.
            foreach (var opponent in solver.Variables) {

                if (opponent.CurrentEnumerator == null || opponent == variable) {
                    continue;
                }
                result = true; //We found an unasigned variable so the board is not yet complete.

                // In a complete check, any other assigned variable makes the result true at once,
                // without comparing values.
                if (variable == null) {
                    return true;
                }

                // Removes the other variable's current index from this variable's choices. The
                // removal lasts until this variable is popped.
                variable.Disallow(opponent.CurrentEnumerator.Current);
            }
            return result;
        }
    }
}
