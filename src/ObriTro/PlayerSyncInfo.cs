/*
 * Holds currency totals, a spending transaction sequence number and a VIP rank as plain data with
 * no logic.
 */
namespace ObriTro
{
	public class PlayerSyncInfo
	{
		public int primary_currency;
		public int arena_coin;
		public uint seq_spending_transaction;
		public int primary_currency_free;
		public int primary_currency_purchased;
		public int total_primary_currency_purchased;
		public int vip_rank;
		public PlayerSyncInfo ()
		{
		}
	}
}
