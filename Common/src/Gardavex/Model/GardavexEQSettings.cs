/*
 * Pairs an EQ category id and a status with an optional payload. DataConverter.ConvertToEqSettings
 * attaches a payload only when the category id is above 100 and stores null otherwise, so readers
 * of getEqPayload must handle null.
 */
namespace Common.Gardavex.Model
{
    /// <summary>
    /// Gardavex EQ parameters
    /// </summary>
    public class GardavexEQSettings
    {
        private int categoryId;
        private int status;
        /// <summary>
        /// Null by default, and for any converted category id of 100 or below.
        /// </summary>
        private GardavexEQPayload eqPayload;

        /// <summary>
        /// getCategoryId
        /// </summary>
        /// <example>
        /// <code>
        /// getCategoryId();
        /// </code>
        /// </example>
        /// <returns> category id。 </returns>
        public int getCategoryId()
        {
            return categoryId;
        }
        public void setCategoryId(int categoryId)
        {
            this.categoryId = categoryId;
        }
        public int getStatus()
        {
            return status;
        }
        public void setStatus(int status)
        {
            this.status = status;
        }
        public GardavexEQPayload getEqPayload()
        {
            return eqPayload;
        }
        public void setEqPayload(GardavexEQPayload eqPayload)
        {
            this.eqPayload = eqPayload;
        }
    }
}
