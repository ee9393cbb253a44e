/*
 * Exposes a holder's WPF command bindings together with a separate list of bindings kept inactive.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Runtime.CompilerServices;

public interface IInactiveCommandHolder
{
	CommandBindingCollection CommandBindings { get; }

	List<CommandBinding> InactiveCommandBindings { get; }
}
