using System;
using Xunit;
public class ZzMenuScratch
{
	[Fact]
	public void Walk()
	{
		using (Player p = Kit.EnterMain())
		{
			lock (p.Server.State) p.Server.State.Coupons["GIFT"] = new ServerState.CouponReward { ItemType = 1, ItemId = 2, Count = 5 };
			p.Wait(0.2f);
			foreach (string line in System.IO.File.ReadAllLines("/tmp/menu_cmds.txt"))
			{
				Console.WriteLine("> " + line);
				string o = p.Do(line);
				if (o == null) break;
				if (o.Length > 0) Console.WriteLine(o);
			}
		}
	}
}
