/// <summary>
/// One loading-screen tip; type is a key name that may be empty, desc is the text shown to the
/// player.
/// </summary>
public struct stLoadingTipData {
	public string desc;
	public string type;
	
	/// <summary>
	/// minScore, endScore and maxScore are stored as given; no check keeps them ordered, and
	/// several rows have endScore above maxScore or minScore above endScore.
	/// </summary>
	public int minScore;
	public int endScore;
	public int maxScore;
	
	/// <summary>
	/// Argument order is type, min, end, max, desc, which differs from the field order above.
	/// </summary>
	public stLoadingTipData( string type_, int min, int end, int max, string desc_)
	{
		type = type_;
		minScore = min;
		endScore = end;
		maxScore = max;
		desc = desc_;		
	}
}


/// <summary>
/// Static table of all loading tips, read by index through data.
/// </summary>
class LoadingTipData {
	/// <summary>
	/// Keys can repeat and text can repeat; rows with an empty type share the same empty key, so
	/// nothing here treats type as unique.
	/// </summary>
	public static stLoadingTipData[] data = new stLoadingTipData[] {
		new stLoadingTipData("tip_01", 0, 1, 30, "Touch the pancake counter when guests order pancakes."), 
		new stLoadingTipData("tip_02", 0, 1, 45, "When you touch the spaghetti ingredients, Ayesha starts cooking."), 
		new stLoadingTipData("tip_03", 0, 1, 30, "Touch the hamburger counter for hamburgers."), 
		new stLoadingTipData("tip_04", 0, 1, 30, "Don't forget to put ketchup on French fries."), 
		new stLoadingTipData("tip_05", 0, 1, 20, "Touch the cake for a piece of cake."), 
		new stLoadingTipData("tip_06", 0, 31, 60, "When you touch the cream sauce spaghetti ingredients, Ayesha starts cooking."),
		new stLoadingTipData("tip_07", 0, 5, 50, "For grilled foods, you have to bring the ingredients and put them on the grill."),
		new stLoadingTipData("tip_08", 0, 5, 50, "You should put pizzas in the oven."),
		new stLoadingTipData("tip_09", 0, 1, 30, "Touch the salad bowl for salads."), 
		new stLoadingTipData("tip_10", 0, 31, 60, "Pick up the beverage cans you ordered and place them on the ice dispenser."),
		new stLoadingTipData("tip_11", 0, 31, 60, "Pick up the beverage cans you ordered and place them on the ice dispenser."),
		new stLoadingTipData("tip_14", 0, 10, 9999, "The quicker you bring the food to the guest, the higher the score."), 	
		new stLoadingTipData("tip_17", 0, 10, 9999, "Skills can be upgraded by using a combination of Secret Recipe and Gold."), 
		new stLoadingTipData("", 0, 5, 50, "If you leave food in the cooker for a long time, the food burns and you have to throw it away."),
		new stLoadingTipData("", 0, 10, 9999, "The stronger the cooking skill, the better the effect of the food."),
		new stLoadingTipData("tip_20", 0, 7, 9999, "Signature Sauce and Service Coffee can be used again after a certain period of time."), 
		new stLoadingTipData("", 0,  3, 45, "You can have up to two servings, one for each hand."),
		new stLoadingTipData("", 0,  3, 50, "You can close the business by removing all the empty plates on the table."),
		new stLoadingTipData("", 0, 25, 9999, "Each of Curry's costumes provide different cooking skill maximum levels."),
		new stLoadingTipData("", 0, 25, 9999, "Each of Curry's costumes have different types of food skills."),
		new stLoadingTipData("tip_21", 33,  5, 50, "Signature Sauce allow guests to finish their meal quickly."), 
		new stLoadingTipData("tip_22", 0, 22, 60, "When a gangster guest sits, you can't know the order of other guests."),
		new stLoadingTipData("tip_23", 0, 10, 60, "A Bossy lady changes the orders, so you need to serve fast."), 
		new stLoadingTipData("tip_24", 0, 22, 70, "Grandfather is also insensitive to gangsters and guitar sounds."),
		new stLoadingTipData("", 0, 5, 40, "Grandfather enjoys the food very slowly."),
		new stLoadingTipData("tip_26", 0, 10, 50, "Police guests lack patience."), 
		new stLoadingTipData("tip_27", 0, 10, 70, "When the cops are sitting, the other guests are not afraid of the gangsters."), 
		new stLoadingTipData("tip_28", 0, 10, 70, "Other guests do not sit next to the beggars."), 
		new stLoadingTipData("", 0, 10, 100, "Beggars are always hungry, so they order three of the same food."), 
		new stLoadingTipData("tip_30", 0,  5, 50, "The guitarist hits the guitar and reduces the patience of the other guests."), 
		new stLoadingTipData("", 0, 10, 70, "Diet women do not eat food, but drink more than three drinks."), 
		new stLoadingTipData("", 0, 70, 9999, "The delivery man is too busy and his patience keeps dropping."),
		new stLoadingTipData("", 0, 70, 9999, "The delivery man takes five food orders at a time."),
		new stLoadingTipData("", 0, 90, 9999, "Bear guests do not reveal their identity until they receive the food they ordered."),
		new stLoadingTipData("", 0,  5, 9999, "Give a free coffee to guests when their patience has reached the limit."),
		new stLoadingTipData("", 0,  1, 9999, "If your guest's patience drops, they will get angry and the game will end."),
		new stLoadingTipData("", 0, 10, 9999, "Do not throw away food in the [Do not throw away food] missions."),
		new stLoadingTipData("tip_38", 0,  5, 9999, "When the stage fails, try [Continue]."), 
		new stLoadingTipData("tip_39", 0, 10, 9999, "You can't use signature sauce for hot dogs, French fries, ice cream, drinks, cakes and salads."), 
		new stLoadingTipData("", 0,  5, 9999, "Secret recipe can be obtained from lucky board."),
		new stLoadingTipData("", 0, 20, 9999, "Curry in his basketball jersey has the power and abilities to acquire Gold."),
		new stLoadingTipData("", 0, 16, 9999, "If the stage is difficult, try several items."), 
		new stLoadingTipData("tip_58", 0, 31, 9999, "If you have more than two Curry costumes, try [Staff Shift] in Ranking Challenge."), 
		new stLoadingTipData("", 0, 10, 9999, "Challenge the Ranking Challenge where the guests come endlessly!"), 
		new stLoadingTipData("", 0, 9999, 9999, "Can you achieve a rank in the Ranking Challenge?"),
		new stLoadingTipData("", 0, 9999, 9999, "The Ranking Challenge can be a pure score match without any other missions."), 
		new stLoadingTipData("", 0, 9999, 9999, "Try to be # 1 in the Ranking Challenge."), 
		new stLoadingTipData("", 0, 9999, 80, "You need 1 meat to play the Ranking Challenge."),
		new stLoadingTipData("tip_49", 0, 16, 120, "[If you buy [Extra Tray], Ayesha can make up to two spaghettis."), 
		new stLoadingTipData("tip_50", 0, 10, 120, "If you have [+1 Signature Sauce], you can use the signature sauce once immediately."), 
		new stLoadingTipData("tip_51", 0, 15, 120, "If you have a [Food Disposal Machine], it is okay to discard food once in a mission."), 
		new stLoadingTipData("tip_52", 0, 10, 120, "A high-end oven can keep the finished food longer."), 
		new stLoadingTipData("tip_53", 0, 10, 120, "A high-end grill can keep the finished food longer."), 
		new stLoadingTipData("tip_54", 0, 16, 120, "[Automatic Ice Cream Machine] is very convenient because the machine works automatically."), 
		new stLoadingTipData("tip_56", 0, 16, 9999, "There is an item where the signature sauce restore time gets faster in the Ranking Challenge."), 
		new stLoadingTipData("tip_57", 0, 9999, 9999, "[Recovery Potion] can be used to restore a certain amount of patience to all customers."), 
		new stLoadingTipData("tip_58", 0, 16, 9999, "There is an item that the shift staff can continue the game in Ranking Challenge."), 
		new stLoadingTipData("", 0, 9999, 9999, "In the Ranking Challenge, you'll need to be ready to serve unlimited guests."), 
		new stLoadingTipData("", 0, 16, 9999, "Even if the game is over, you can aim for a last-minute reversal if you use [Continue]."), 
		new stLoadingTipData("", 0, 5, 9999, "Invite your friends to compete happily."), 
		new stLoadingTipData("", 0,20, 9999, "The higher the character's level, the better the character's ability."),
		new stLoadingTipData("", 0, 15, 9999, "You can raise your character's level on the character screen."),
		new stLoadingTipData("", 0, 15, 9999, "You can raise your character's level using Gold."),
		new stLoadingTipData("", 3, 1, 20, "The wrong food can be thrown into the sink, but the score will be deducted."),
		new stLoadingTipData("", 0,  20, 9999, "You have to be very careful about which table you are going to bring your guests to."),
		new stLoadingTipData("", 0,  16, 9999, "If there are guests who you want to let them out early, try Signature Sauce."), 
		new stLoadingTipData("", 0,  16, 9999, "Ayesha warns you when any of the guests is getting angry."), 
		new stLoadingTipData("", 0,  20, 9999, "Super items can be a big help in the game."),
		new stLoadingTipData("", 121,  60, 9999, "The score you get depends on your cooking."),
		new stLoadingTipData("tip_64", 0,  1, 9999, "With [Security Alarm] items, guests are not afraid of gangsters!"),
		new stLoadingTipData("tip_61", 0,  1, 9999, "Steph moves faster when you use [Speed UP] item."),
		new stLoadingTipData("tip_62",  0,  1, 9999, "Use the free coffee quickly with [Coffee Brewer]."),
		new stLoadingTipData("", 0,  15, 9999, "Try the new Curry costume hourly rental service for quick pleasure."), 
		new stLoadingTipData("", 0,  9999, 9999, "Connect with your Facebook account to safeguard your progress and play with multiple devices."),
		new stLoadingTipData("", 0,  15, 9999, "When the hourly rental expires, please change the order of the shift."),
		new stLoadingTipData("", 0,  1, 9999, "Are you enjoying ChefCurry? Please rate our game for more updates!"), 
		new stLoadingTipData("", 0,  1, 9999, "If you click on the Christmas tree, the patience of the waiting guests will recover a little."), 
		new stLoadingTipData("", 0,  1, 9999, "Connect with your Facebook account to safeguard your progress and play with multiple devices."),
		new stLoadingTipData("", 0,  1, 9999, "Are you enjoying ChefCurry? Please rate our game for more updates!"), 
		new stLoadingTipData("", 0,  1, 9999, "Connect with your Facebook account to safeguard your progress and play with multiple devices."),
		new stLoadingTipData("", 0,  1, 9999, "Turn up the rankings in the Ranking Challenge and show off to your friends!"),
		new stLoadingTipData("", 0,  1, 9999, "Purchase various ornaments from item stores to help your gameplay.")
		
		};
	/// <summary>
	/// Count is a fixed literal and is not tied to data.Length, so adding or removing a row needs
	/// this number changed by hand to keep the two equal.
	/// </summary>
	public static int Count = 82;
}
