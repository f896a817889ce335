/*
 * Data for one slot entry: id, display unit id, name, grade range, slot count and price type and
 * amount, all set by the constructor. Only id is wrapped in a CSecureVar. Init and Update have
 * empty bodies, so JSON passed to them changes nothing.
 */
using SGuard;

namespace SolmeVia
{
    public class SlotData : Entity
    {
        private CSecureVar<int> s_id = new CSecureVar<int>();
        public int id
        {
            get
            {
                return s_id.Get();
            }
            private set { s_id.Set(value); }
        }
        public int displayUnitId { get; private set; }
        public string name { get; private set; }
        public int minGrade { get; private set; }
        public int maxGrade { get; private set; }
        public int slotCount { get; private set; }
        /// <summary>
        /// A public field rather than a property; its friendPoint default is replaced by the
        /// constructor argument.
        /// </summary>
        public Wealth.WealthType priceType = Wealth.WealthType.friendPoint;
        public int priceValue { get; private set; }

        public SlotData(int id, int displayUnitId, string name, int minGrade, int maxGrade, int slotCount, Wealth.WealthType priceType, int priceValue) : base(null)
        {
            this.id = id;
            this.name = name;
            this.displayUnitId = displayUnitId;
            this.minGrade = minGrade;
            this.maxGrade = maxGrade;
            this.slotCount = slotCount;
            this.priceType = priceType;
            this.priceValue = priceValue;
        }

        public override void Init(JSONObject data)
        {

        }

        public override void Update(JSONObject data)
        {

        }
    }
}
