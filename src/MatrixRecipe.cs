/*
 * Holds one recipe: up to five slash-separated resource requirements and the GUID of its output.
 */
using LitJson;
using UnityEngine;

public class MatrixRecipe {
	public string inputResource1 = string.Empty;
    public string inputResource2 = string.Empty;
    public string inputResource3 = string.Empty;
    public string inputResource4 = string.Empty;
    public string inputResource5 = string.Empty;
	public string outputGUID = string.Empty;
}
