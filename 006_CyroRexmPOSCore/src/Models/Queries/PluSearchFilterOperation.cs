/*
 * Text search over Plu rows: the operation holds the search string as its argument and passes each
 * test to a nested PluSearchFilter it owns. Setting Search on that nested filter sorts the text
 * once into numeric or free-text mode, and Passes then matches either the numeric code or the name
 * and codes.
 */
using System.Linq;

using CyroRex.mPOS.Core.Extensions;
using CyroRex.NData.Operations;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class PluSearchFilterOperation : SingleArgumentQueryModelFilterOperation<string, Plu>
    {
        private readonly PluSearchFilter filter;

        public PluSearchFilterOperation()
            : this(string.Empty)
        {
        }

        public PluSearchFilterOperation(string search)
            : base(search)
        {
            filter = new PluSearchFilter
            {
                Search = search
            };
        }

        public override string OperationName => "Plu.Search";

        public string Search
        {
            get => Arg;
            set => Arg = value;
        }

        /// <summary>
        /// Copies the current argument into the owned filter before each test because Search can
        /// change after construction; the setter returns early when the value is unchanged, so the
        /// text is classified again only when it changes.
        /// </summary>
        protected override bool PassesValue(Plu plu)
        {
            filter.Search = Search;
            return filter.Passes(plu);
        }

        public class PluSearchFilter : CyroRex.Data.Querying.IFilter<Plu>
        {
            private enum PluSearchMode
            {
                Numeric,
                Text
            }

            private int? searchNumber;
            private string searchText;
            private PluSearchMode searchMode;
            /// <summary>
            /// One lock covers searchText, searchNumber and searchMode, so Passes never sees the
            /// mode of one search paired with the text of another.
            /// </summary>
            private readonly object syncRoot = new object();

            public PluSearchFilter()
            {
            }

            public string Search
            {
                get
                {
                    lock (syncRoot)
                    {
                        return searchText;
                    }
                }

                set
                {
                    lock (syncRoot)
                    {
                        if (string.Equals(searchText, value))
                            return;

                        searchText = value;
                        searchNumber = null;
                        searchMode = PluSearchMode.Text;

                        // The digit check turns away text that int.TryParse would accept, such as
                        // "-5" or " 42". An empty string passes the digit check but fails parsing,
                        // and "99999999999" overflows int, so both stay in Text mode.
                        if (value != null && value.All(char.IsDigit) && int.TryParse(value, out var code))
                        {
                            searchMode = PluSearchMode.Numeric;
                            searchNumber = code;
                        }
                    }
                }
            }

            public bool Passes(Plu plu)
            {
                lock (syncRoot)
                {
                    switch (searchMode)
                    {
                        case PluSearchMode.Numeric:
                            var code = searchNumber.Value;
                            // For "0042" a Plu with Code 42 matches, and so does one whose Codes
                            // holds the exact text "0042".
                            return plu.Code == code || plu.Codes.Contains(searchText);
                        case PluSearchMode.Text:
                            return plu.Name.IsLike(searchText) || plu.Codes.Any(i => i.IsLike(searchText));
                        default:
                            // Reached only by a mode value outside the two declared members.
                            throw new System.NotSupportedException();
                    }
                }
            }
        }
    }
}
