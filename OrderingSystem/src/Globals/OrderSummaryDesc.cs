using OrderingSystem.Models;

namespace OrderingSystem.Globals
{
    /// <summary>
    /// Represents a class that gets the order summary descriptions.
    /// </summary>
    public class OrderSummaryDesc
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderSummaryDesc"/> class.
        /// </summary>
        /// <param name="descName">The description name.</param>
        /// <param name="desc">The description.</param>
        /// <param name="desc1">The description1.</param>
        public OrderSummaryDesc(string descName, string desc, string desc1 = "")
        {
            // Values are stored as given, with no check, so null or empty strings reach consumers
            // unchanged.
            DescName = descName;
            Desc = desc;
            Desc1 = desc1;
        }

        /// <summary>
        /// Gets or sets the name of the desc.
        /// </summary>
        /// <value>
        /// The name of the desc.
        /// </value>
        public string DescName { get; set; }

        /// <summary>
        /// Gets or sets the desc.
        /// </summary>
        /// <value>
        /// The desc.
        /// </value>
        public string Desc { get; set; }

        /// <summary>
        /// Gets or sets the desc1.
        /// </summary>
        /// <value>
        /// The desc1.
        /// </value>
        public string Desc1 { get; set; }

    }
}
