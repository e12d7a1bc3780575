// Stand-in for the game's server: the data load after login: the card catalogue, the card-art zip (blank
// PNG images at the catalogue's image paths, built here) and the item icons.
using System.IO.Compression;
using System.Text.Json.Nodes;
using static GameServer.Routes;

namespace GameServer;

public static class DataLoadApi
{
	static byte[] zip;

	public static void Map(WebApplication app, World w)
	{
		On(app, w, "/secure_api/cards/_getcarddata.php", (r, p) => Ok(("card_cache", w.CardCache),
			("cards_url", r.Base + "/secure_api/cards/cards_data.zip"),
			("warn_msg", $"New card data is available ({World.Catalogue.Count} cards), press download to continue"),
			("cards", World.CatalogueJson())));

		app.MapGet("/secure_api/cards/cards_data.zip", () => Results.Bytes(CardZip(), "application/zip"));

		Open(app, w, "/secure_api/inventory/icons/icon_list.php", r => Reply.Json(Ok(("icons",
			Arr(World.ItemDefs.Keys.Select(id => (JsonNode)Obj(("item_id", id), ("name", World.ItemName(id)))))))));

		app.MapGet("/secure_api/inventory/icons/{id}.png", (string id) => World.ItemDefs.ContainsKey(id)
			? Results.Bytes(World.BlankPng, "image/png") : Results.NotFound());
	}

	/// <summary>The zip of "&lt;image path&gt;.png" entries, one for each catalogue card (built once).</summary>
	static byte[] CardZip()
	{
		lock (World.BlankPng)
		{
			if (zip != null) return zip;
			using var ms = new MemoryStream();
			using (var z = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (var img in World.Catalogue.Values.Select(i => i.Img).Distinct())
				{
					using var s = z.CreateEntry(img + ".png", CompressionLevel.Fastest).Open();
					s.Write(World.BlankPng);
				}
			return zip = ms.ToArray();
		}
	}
}
