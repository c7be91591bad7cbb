using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElvaRen.Framework.CSPSolver
{
    /// <summary>
    /// The main entity in CSP, represents a single variable with specific domain values it can be.
    /// </summary>
    public class Variable : IEnumerable<int>
    {		
		/// <summary>
		/// Initializes a new instance of the <see cref="ElvaRen.Framework.CSPSolver.Variable"/> class.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="number">Number.</param>
		/// <param name="domain">Domain.</param>
		internal Variable(string name, int number, Domain domain)
		{
			Domain = domain;
			Name = name;
			Number = number;
            _presetValue = -1;
			// One bit per domain index, all allowed at first.
			DisallowedValues = new BitArray(domain.Count, false);
		}

		internal Variable(string name, int number, Domain domain, int presetValue)
		{
			Domain = domain;
			Name = name;
			Number = number;
			_presetValue = presetValue;
			DisallowedValues = new BitArray(domain.Count, false);
			// A preset variable can only take the preset index. The preset must be below
			// domain.Count, otherwise Set throws.
			DissallowAllButPreset();
		}

		/// <summary>
		/// Exists here so that IEnumerable&lt;int&gt; works without explicit casting.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}

		public static IEnumerable<Variable> CreateVariables(int count, Domain domain,
		                                                    Func<int,string> namer = null, 
		                                                    Func<int,int> presetValueFunc = null)
		{
			if(namer == null) {
				namer = i => i.ToString (CultureInfo.InvariantCulture);
			}

			if (presetValueFunc != null) {
				// Numbers here start at 0, unlike AddVariable.
				return Enumerable.Range (0, count).Select (i => new Variable (namer (i), i, domain,presetValueFunc(i)));
			}

			return Enumerable.Range(0, count).Select(i => new Variable(namer(i), i, domain));
		}

		/// <summary>
		/// The domain values this variable can hold.
		/// </summary>
		private readonly Domain Domain;

		/// <summary>
		/// A variable value which should already exist in the value Domain of this instance.
		/// </summary>
		private readonly int _presetValue;

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public readonly string Name;

		/// <summary>
		/// Gets the number of the instance
		/// </summary>
		public readonly int Number;

		/// <summary>
		/// Gets the enumerator instance for this Variable instance.
		/// </summary>
		/// <value>The current enumerator.</value>
		public IEnumerator<int> CurrentEnumerator { get; private set; }

		/// <summary>
		/// A BitArray of indices which are no longer valid.
		/// </summary>
		private BitArray DisallowedValues;

		/// <summary>
		/// Disallow the specified index.
		/// </summary>
		/// <param name="i">The index that is not allowed.</param>
		public void Disallow(int i)
		{
			DisallowedValues.Set(i, true);
		}
		
		/// <summary>
		/// Reset the list of disallowed indices to nothing.
		/// </summary>
		public void ResetDisallow()
		{
			DisallowedValues.SetAll (false);
		}

		public void DissallowAllButPreset ()
		{
			DisallowedValues.SetAll (true);
			// -1 marks no preset, and then every index is disallowed.
			if (_presetValue > -1) {
				DisallowedValues.Set (_presetValue, false);
			}
		}

		/// <summary>
		/// Used to bind the enumerator to the list of domain values.  This is where the variable "value" comes from. This also
		/// contains the mechanism that excludes values from the enumeration (<see cref="Disallow"/>).
		/// </summary>
		public IEnumerator<int> GetEnumerator()
		{
			// The iterator is lazy, so a Disallow made after enumeration starts still skips
			// indices not yet reached.
			for (int i = 0, j = Domain.Count; i < j; i++) {
				if (!DisallowedValues[i]) {
					yield return i;
				}
			}
		}
		
		/// <summary>
		/// Resets the enumerator. Essentially calls <see cref="GetEnumerator"/> each time.
		/// </summary>
		public void ResetEnumerator()
		{
			// Each call creates a fresh enumerator positioned before the first index; MoveNext
			// must run before Current is read.
			CurrentEnumerator = GetEnumerator();
		}
		
		/// <summary>
		/// Gets the value of the specified index, from this Variable's domain.
		/// </summary>
		/// <returns>The domain value.</returns>
		/// <param name="index">The index of the value to be returned.</param>
		/// <typeparam name="T">The type of the value to be returned.</typeparam>
		public T GetDomainValue<T>(int index) {
			// If the requested T does not match the domain's element type, default(T) is returned
			// instead of throwing.
			Domain<T> d = this.Domain as Domain<T>;
			if (d == null) {
				return default(T);
			}
			return d[index];
		}

		/// <summary>
		/// Releases the enumerator instance held by this instance. This is useful when the value should no
		/// longer be used--when the solver no longer thinks this variable will contribute to an actual solution,
		/// given the constraints it exists in.
		/// </summary>
		public void RemoveEnumerator()
		{
			// A preset variable keeps only its preset index allowed once it has been popped.
			if (_presetValue > -1) {
				DissallowAllButPreset();
			} else {
				ResetDisallow();
			}
			this.CurrentEnumerator = null;
		}

		/// <summary>
		/// Narrows the specified solver given the constraints of the passed Solver instance.
		/// </summary>
		/// <returns><c>true</c>, if the solver still has a possible solution, <c>false</c> otherwise.</returns>
		/// <param name="solver">Solver.</param>
		public bool Narrow(Solver solver)
		{
			// With no constraints, narrowing reports true.
			if (solver.Constraints.Any())
			{
				return solver.Constraints.Aggregate(true, (current, c) => current & c.Narrow(solver, this));
			}
			return true;
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents the current enumerator for this variable..
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents the current value for this variable.</returns>
		public override string ToString()
		{
			// Shows the domain index, not the domain value.
			return CurrentEnumerator == null ? "Not assigned" : CurrentEnumerator.Current.ToString ();
		}
	}
}
