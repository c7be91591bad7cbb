using System.Collections.Generic;
using System.Linq;

namespace ElvaRen.Framework.CSPSolver
{
    /// <summary>
    /// A CSP solver based on constraints and variables.
    /// </summary>
    public class Solver
    {
		/// <summary>
		/// A list of the variables of this instance.
		/// </summary>
		private readonly List<Variable> variables = new List<Variable>();

		/// <summary>
		/// A list of the constraints in this instance.
		/// </summary>
		private readonly List<Constraint> constraints = new List<Constraint>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ElvaRen.Framework.CSPSolver.Solver"/> class.
		/// </summary>
		public Solver()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ElvaRen.Framework.CSPSolver.Solver"/> class.
		/// </summary>
		/// <param name="vars">A collection of variables to add to this instance's list of variables.</param>
		public Solver(IEnumerable<Variable> vars)
        {
			variables.AddRange(vars);
        }
		
		/// <summary>
		/// Adds a Variable to the instance of Solver.
		/// </summary>
		/// <param name="name">The name of the variable.</param>
		/// <param name="domain">The domain that the variable covers.</param>
		public void AddVariable(string name, Domain domain)
		{
			// Numbers start at 1 here, whereas CreateVariables starts at 0.
			variables.Add(new Variable(name, variables.Count + 1, domain));
		}

		/// <summary>
		/// Adds a Variable to the instance of Solver.
		/// </summary>
		/// <param name="name">The name of the variable.</param>
		/// <param name="domain">The domain that the variable covers.</param>
		/// <param name="presetValue">The value this variable will always hold</param>
		public void AddVariable(string name, Domain domain, int presetValue)
		{
			Variable variable = new Variable(name, variables.Count + 1, domain, presetValue);
			variables.Add(variable);
		}

        /// <summary>
        /// Pushes a variable to a stack to process in order.
        /// </summary>
        private void PushVariable(Stack<Variable> stack, Variable variable)
        {
            variable.ResetEnumerator();
            stack.Push(variable);
        }
		
		/// <summary>
		/// Yields all the solutions to this Solver instance, given its constraints and variables.
		/// </summary>
		public IEnumerable<Solution> Solutions()
		{
			var stack = new Stack<Variable>();
			// Search starts at the first variable, so a solver with no variables throws here.
			PushVariable(stack, variables[0]);
			
			while (stack.Count > 0)
			{
				// Moves the top variable to its next allowed index. When it runs out, the else
				// branch pops it and backtracks to the previous variable.
				if (stack.Peek().CurrentEnumerator.MoveNext())
				{
					// Every variable is assigned, so only the complete-assignment check (variable
					// null) decides whether this is a solution.
					if (stack.Count == variables.Count())
					{
						// & rather than && evaluates every constraint even after one fails.
						if (Constraints.Aggregate(true,
						                          (current, c) => current & c.Narrow(this, null)))
						{
							yield return new Solution(stack.Reverse().Select(v => v.CurrentEnumerator.Current).ToArray());
						}
					}
					else
					{
						// stack.Count is the index of the next unassigned variable, because
						// variables are pushed in list order.
						var variable = variables[stack.Count];
						// The next variable is pushed whatever the narrow result; one narrowed to no
						// values is popped again at once, which backtracks.
						variable.Narrow(this);
						PushVariable(stack, variable);
					}
				}
				else
				{
					// Clearing disallowed values when popping lets a later push of this variable
					// start from its full domain, or from its preset alone.
					stack.Pop().RemoveEnumerator();
				}
			}
			
		}

        /// <summary>
        /// Gets the first solution to this Solver instance.
        /// </summary>
        /// <returns>The first solution, or null if none exists, set to first solution.</returns>
        public Solution FirstSolution()
        {
            // Stops the lazy search after the first yielded solution, or returns null when none is
            // found.
            return Solutions().FirstOrDefault();
        }

        /// <summary>
        /// Yields the variables in this Solver instance.
        /// </summary>
        /// <value>The variables.</value>
        public IEnumerable<Variable> Variables {
            get {
                return variables;
            }
        }

        /// <summary>
        /// Gets the constraints.
        /// </summary>
        /// <value>The constraints.</value>
        public IEnumerable<Constraint> Constraints {
            get { return constraints; }
        }
        
        /// <summary>
        /// Adds a Constraint instance to this Solver.
        /// </summary>
        /// <param name="constraint">The constraint that should be added.</param>
        public void AddConstraint(Constraint constraint)
        {
            constraints.Add(constraint);
        }
    }
}
