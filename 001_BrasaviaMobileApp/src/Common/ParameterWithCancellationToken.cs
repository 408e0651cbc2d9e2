/*
 * Bundles an arbitrary parameter with a CancellationToken in one object; the parameterless
 * constructor leaves Parameter null and a default token, which never cancels.
 */
using System.Threading;

namespace Brasavia.Mobile.App.Common
{
    public class ParameterWithCancellationToken
    {
        public ParameterWithCancellationToken()
        {
        }

        public ParameterWithCancellationToken(object parameter, CancellationToken cancellationToken)
        {
            Parameter = parameter;
            CancellationToken = cancellationToken;
        }

        public object Parameter { get; set; }

        public CancellationToken CancellationToken { get; set; }
    }
}
