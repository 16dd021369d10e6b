using UnityEngine;

/// <summary>
/// Weighted random pick: GetNext returns one of the ids, each with the chance of its weight
/// over the sum of the weights.
/// </summary>
public class ProbCalc2 {

	private string[] m_Ids;
	private int[] m_Weights;
	private int m_Total;

	public ProbCalc2(string[] ids, int[] weights) {
		m_Ids = ids;
		m_Weights = weights;
		m_Total = 0;
		for (int i = 0; i < weights.Length; i++) {
			if (weights[i] > 0) {
				m_Total += weights[i];
			}
		}
	}

	public string GetNext() {
		// With no positive weight the first id is the only answer.
		if (m_Total <= 0) {
			return m_Ids[0];
		}
		int roll = Random.Range(0, m_Total);
		for (int i = 0; i < m_Ids.Length; i++) {
			if (m_Weights[i] <= 0) {
				continue;
			}
			if (roll < m_Weights[i]) {
				return m_Ids[i];
			}
			roll -= m_Weights[i];
		}
		return m_Ids[m_Ids.Length - 1];
	}
}
