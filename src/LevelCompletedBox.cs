/*
 * Holds the scene references for the level-completed panel, which are set in the editor. It covers
 * the score and result labels, tech-point readouts, a pageable notification list with its item
 * prefab, and the buttons for the store, restart, exit and tweet actions.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelCompletedBox : MonoBehaviour
{
    public SpriteText m_label;
    public SpriteText m_scoreLabel;
    public SpriteText m_titansDefeatedLabel;
    public SpriteText m_lifeRemainingLabel;
    public SpriteText m_cashRemainingLabel;
    public SpriteText m_waveReachedLabel;

    public UIButton m_storeButton;

    public SpriteText m_techPointsLabel;
    public SpriteText m_totalTechPointsLabel;
    public SpriteText m_researchWavesLabel;

    public SpriteText m_notificationsLabel;
    public UIScrollList m_notificationList;
    public UIButton m_notificationNext;
    public UIButton m_notificationPrevious;

    public UIButton m_backgroundButton;
    public UIButton m_restartButton;
    public UIButton m_exitButton;
    public UIButton m_tweetButton;
    public UIListItem m_notificationListItemPrefab;
}
