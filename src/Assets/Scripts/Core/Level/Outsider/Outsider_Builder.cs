/*
 * Sets up one round in which board items and cards are built from selected sprites and tints, so
 * that each card leaves exactly one board item sharing neither a shape nor a color with anything
 * on it. Build picks a pool and an objective table by level type and draws the sprites and colors
 * in play. It then fills the board from the pool and draws objective rows for the cards, using
 * FindAnsvers and HaveUnickProperties as the filter, and hands the cards to the card controller.
 * Build must run before ReplaceAvatar, which edits the selected lists and the item lists that
 * Build fills.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Outsider
{
    class Outsider_Builder
    {
        /// <summary>
        /// Full palette. Build draws colorCount of these into m_selectedColors, and ReplaceAvatar
        /// draws a replacement from the ones not currently chosen, so colorCount must stay below
        /// six for a replacement to exist.
        /// </summary>
        private readonly Color32[] COLORS = { new Color32(236, 0, 28, 255), new Color32(0, 74, 236, 255), new Color32(0, 236, 236, 255), new Color32(0, 236, 22, 255), new Color32(236, 222, 0, 255), new Color32(178, 0, 236, 255) };

        /// <summary>
        /// Board layouts: entry i describes board item i as (index into the selected sprites, index
        /// into the selected colors). In every pool each entry has its own sprite index, so a
        /// sprite shows only once on the board while a color may repeat.
        /// </summary>
        private readonly Vector2Int[] EASY_POOL = { new Vector2Int(0, 0), new Vector2Int(1, 1), new Vector2Int(2, 2) };
        private readonly Vector2Int[] NORMAL_POOL = { new Vector2Int(0, 0), new Vector2Int(1, 1), new Vector2Int(2, 2), new Vector2Int(3, 3), new Vector2Int(4, 4) };
        /// <summary>
        /// Nine items over five colors: sprite index 0..8 and color index i/2, so the selected
        /// color list needs at least five entries.
        /// </summary>
        private readonly Vector2Int[] HARD_POOL = { new Vector2Int(0, 0), new Vector2Int(1, 0), new Vector2Int(2, 1), new Vector2Int(3, 1), new Vector2Int(4, 2), new Vector2Int(5, 2), new Vector2Int(6, 3), new Vector2Int(7, 3), new Vector2Int(8, 4) };

        /// <summary>
        /// Each row is one card, listing its items as (sprite index, color index) in the pool's
        /// index space. Example: row (0,1) rules out pool (0,0) by shape and (1,1) by color, which
        /// leaves (2,2) as the single answer.
        /// </summary>
        private readonly Vector2Int[][] EASY_OBJECTIVES = { new Vector2Int[] { new Vector2Int(0, 1) },
        new Vector2Int[]  { new Vector2Int(1, 0) },
        new Vector2Int[]  { new Vector2Int(0, 2) },
        new Vector2Int[]  { new Vector2Int(2, 0) },
        new Vector2Int[]  { new Vector2Int(1, 2) },
        new Vector2Int[]  { new Vector2Int(2, 1) }};

        /// <summary>
        /// Two-item cards over the five-entry normal pool: 60 rows in five blocks of twelve,
        /// grouped by the first item's sprite index. Example: row (0,1),(2,3) excludes shapes 0 and
        /// 2 and colors 1 and 3, so only pool entry (4,4) passes FindAnsvers.
        /// </summary>
        private readonly Vector2Int[][] NORMAL_OBJECTIVES = { new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(2, 3) },
        new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(3, 2) },
        new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(4, 2) },
        new Vector2Int[] { new Vector2Int(0, 2), new Vector2Int(1, 3) },
        new Vector2Int[] { new Vector2Int(0, 2), new Vector2Int(3, 1) },
        new Vector2Int[] { new Vector2Int(0, 2), new Vector2Int(4, 1) },
        new Vector2Int[] { new Vector2Int(0, 3), new Vector2Int(1, 2) },
        new Vector2Int[] { new Vector2Int(0, 3), new Vector2Int(2, 1) },
        new Vector2Int[] { new Vector2Int(0, 3), new Vector2Int(4, 1) },
        new Vector2Int[] { new Vector2Int(0, 4), new Vector2Int(1, 2) },
        new Vector2Int[] { new Vector2Int(0, 4), new Vector2Int(2, 1) },
        new Vector2Int[] { new Vector2Int(0, 4), new Vector2Int(3, 1) },

        new Vector2Int[] { new Vector2Int(1, 0), new Vector2Int(2, 3) },
        new Vector2Int[] { new Vector2Int(1, 0), new Vector2Int(3, 2) },
        new Vector2Int[] { new Vector2Int(1, 0), new Vector2Int(4, 2) },
        new Vector2Int[] { new Vector2Int(1, 2), new Vector2Int(0, 3) },
        new Vector2Int[] { new Vector2Int(1, 2), new Vector2Int(3, 0) },
        new Vector2Int[] { new Vector2Int(1, 2), new Vector2Int(4, 0) },
        new Vector2Int[] { new Vector2Int(1, 3), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(1, 3), new Vector2Int(2, 0) },
        new Vector2Int[] { new Vector2Int(1, 3), new Vector2Int(4, 0) },
        new Vector2Int[] { new Vector2Int(1, 4), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(1, 4), new Vector2Int(2, 0) },
        new Vector2Int[] { new Vector2Int(1, 4), new Vector2Int(3, 0) },

        new Vector2Int[] { new Vector2Int(2, 0), new Vector2Int(1, 3) },
        new Vector2Int[] { new Vector2Int(2, 0), new Vector2Int(3, 1) },
        new Vector2Int[] { new Vector2Int(2, 0), new Vector2Int(4, 1) },
        new Vector2Int[] { new Vector2Int(2, 1), new Vector2Int(0, 3) },
        new Vector2Int[] { new Vector2Int(2, 1), new Vector2Int(3, 0) },
        new Vector2Int[] { new Vector2Int(2, 1), new Vector2Int(4, 0) },
        new Vector2Int[] { new Vector2Int(2, 3), new Vector2Int(0, 1) },
        new Vector2Int[] { new Vector2Int(2, 3), new Vector2Int(1, 0) },
        new Vector2Int[] { new Vector2Int(2, 3), new Vector2Int(4, 0) },
        new Vector2Int[] { new Vector2Int(2, 4), new Vector2Int(0, 1) },
        new Vector2Int[] { new Vector2Int(2, 4), new Vector2Int(1, 0) },
        new Vector2Int[] { new Vector2Int(2, 4), new Vector2Int(3, 0) },

        new Vector2Int[] { new Vector2Int(3, 0), new Vector2Int(1, 2) },
        new Vector2Int[] { new Vector2Int(3, 0), new Vector2Int(2, 1) },
        new Vector2Int[] { new Vector2Int(3, 0), new Vector2Int(4, 1) },
        new Vector2Int[] { new Vector2Int(3, 1), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(3, 1), new Vector2Int(2, 0) },
        new Vector2Int[] { new Vector2Int(3, 1), new Vector2Int(4, 0) },
        new Vector2Int[] { new Vector2Int(3, 2), new Vector2Int(0, 1) },
        new Vector2Int[] { new Vector2Int(3, 2), new Vector2Int(1, 0) },
        new Vector2Int[] { new Vector2Int(3, 2), new Vector2Int(4, 0) },
        new Vector2Int[] { new Vector2Int(3, 4), new Vector2Int(0, 1) },
        new Vector2Int[] { new Vector2Int(3, 4), new Vector2Int(1, 0) },
        new Vector2Int[] { new Vector2Int(3, 4), new Vector2Int(2, 0) },

        new Vector2Int[] { new Vector2Int(4, 0), new Vector2Int(1, 2) },
        new Vector2Int[] { new Vector2Int(4, 0), new Vector2Int(2, 1) },
        new Vector2Int[] { new Vector2Int(4, 0), new Vector2Int(3, 1) },
        new Vector2Int[] { new Vector2Int(4, 1), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(4, 1), new Vector2Int(2, 0) },
        new Vector2Int[] { new Vector2Int(4, 1), new Vector2Int(3, 0) },
        new Vector2Int[] { new Vector2Int(4, 2), new Vector2Int(0, 1) },
        new Vector2Int[] { new Vector2Int(4, 2), new Vector2Int(1, 0) },
        new Vector2Int[] { new Vector2Int(4, 2), new Vector2Int(3, 0) },
        new Vector2Int[] { new Vector2Int(4, 3), new Vector2Int(0, 1) },
        new Vector2Int[] { new Vector2Int(4, 3), new Vector2Int(1, 0) },
        new Vector2Int[] { new Vector2Int(4, 3), new Vector2Int(2, 0) } };

        /// <summary>
        /// Three-item cards over HARD_POOL. Example: row (0,1),(6,4),(1,2) excludes shapes 0, 6 and
        /// 1 and colors 1, 4 and 2, which leaves only pool entry (7,3).
        /// </summary>
        private readonly Vector2Int[][] HARD_OBJECTIVES = { new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(6, 4), new Vector2Int(1, 2) },
        new Vector2Int[] { new Vector2Int(0, 2), new Vector2Int(2, 3), new Vector2Int(3, 0) },
        new Vector2Int[] { new Vector2Int(0, 2), new Vector2Int(8, 3), new Vector2Int(5, 1) },
        new Vector2Int[] { new Vector2Int(0, 3), new Vector2Int(5, 1), new Vector2Int(1, 2) },
        new Vector2Int[] { new Vector2Int(0, 4), new Vector2Int(5, 1), new Vector2Int(1, 3) },
        new Vector2Int[] { new Vector2Int(1, 1), new Vector2Int(5, 3), new Vector2Int(8, 0) },
        new Vector2Int[] { new Vector2Int(1, 2), new Vector2Int(0, 4), new Vector2Int(2, 3) },
        new Vector2Int[] { new Vector2Int(1, 3), new Vector2Int(4, 0), new Vector2Int(5, 1) },
        new Vector2Int[] { new Vector2Int(1, 4), new Vector2Int(2, 2), new Vector2Int(0, 3) },
        new Vector2Int[] { new Vector2Int(2, 0), new Vector2Int(4, 3), new Vector2Int(5, 1) },
        new Vector2Int[] { new Vector2Int(2, 2), new Vector2Int(0, 3), new Vector2Int(3, 0) },
        new Vector2Int[] { new Vector2Int(2, 2), new Vector2Int(7, 0), new Vector2Int(6, 1) },
        new Vector2Int[] { new Vector2Int(2, 3), new Vector2Int(3, 2), new Vector2Int(0, 4) },
        new Vector2Int[] { new Vector2Int(2, 4), new Vector2Int(0, 2), new Vector2Int(1, 3) },
        new Vector2Int[] { new Vector2Int(3, 0), new Vector2Int(2, 4), new Vector2Int(4, 3) },
        new Vector2Int[] { new Vector2Int(3, 0), new Vector2Int(8, 3), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(3, 2), new Vector2Int(6, 0), new Vector2Int(2, 3) },
        new Vector2Int[] { new Vector2Int(3, 3), new Vector2Int(2, 0), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(3, 3), new Vector2Int(8, 1), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(4, 0), new Vector2Int(2, 3), new Vector2Int(5, 1) },
        new Vector2Int[] { new Vector2Int(4, 0), new Vector2Int(8, 1), new Vector2Int(0, 3) },
        new Vector2Int[] { new Vector2Int(4, 1), new Vector2Int(5, 3), new Vector2Int(0, 4) },
        new Vector2Int[] { new Vector2Int(4, 3), new Vector2Int(0, 4), new Vector2Int(1, 1) },
        new Vector2Int[] { new Vector2Int(4, 3), new Vector2Int(7, 0), new Vector2Int(5, 1) },
        new Vector2Int[] { new Vector2Int(5, 0), new Vector2Int(0, 1), new Vector2Int(4, 3) },
        new Vector2Int[] { new Vector2Int(5, 0), new Vector2Int(6, 4), new Vector2Int(4, 1) },
        new Vector2Int[] { new Vector2Int(5, 1), new Vector2Int(4, 0), new Vector2Int(0, 3) },
        new Vector2Int[] { new Vector2Int(5, 3), new Vector2Int(4, 4), new Vector2Int(0, 1) },
        new Vector2Int[] { new Vector2Int(5, 4), new Vector2Int(4, 3), new Vector2Int(0, 1) },
        new Vector2Int[] { new Vector2Int(6, 1), new Vector2Int(1, 3), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(6, 1), new Vector2Int(8, 0), new Vector2Int(4, 3) },
        new Vector2Int[] { new Vector2Int(6, 2), new Vector2Int(5, 0), new Vector2Int(7, 1) },
        new Vector2Int[] { new Vector2Int(6, 4), new Vector2Int(3, 0), new Vector2Int(2, 2) },
        new Vector2Int[] { new Vector2Int(7, 0), new Vector2Int(4, 4), new Vector2Int(5, 1) },
        new Vector2Int[] { new Vector2Int(7, 1), new Vector2Int(0, 2), new Vector2Int(8, 0) },
        new Vector2Int[] { new Vector2Int(7, 1), new Vector2Int(6, 4), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(7, 2), new Vector2Int(3, 0), new Vector2Int(6, 1) },
        new Vector2Int[] { new Vector2Int(7, 4), new Vector2Int(0, 1), new Vector2Int(1, 2) },
        new Vector2Int[] { new Vector2Int(8, 0), new Vector2Int(2, 2), new Vector2Int(0, 3) },
        new Vector2Int[] { new Vector2Int(8, 1), new Vector2Int(0, 3), new Vector2Int(5, 0) },
        new Vector2Int[] { new Vector2Int(8, 1), new Vector2Int(5, 0), new Vector2Int(0, 3) },
        new Vector2Int[] { new Vector2Int(8, 2), new Vector2Int(3, 3), new Vector2Int(5, 0) },
        new Vector2Int[] { new Vector2Int(8, 3), new Vector2Int(3, 0), new Vector2Int(0, 2) },
        new Vector2Int[] { new Vector2Int(8, 3), new Vector2Int(7, 0), new Vector2Int(2, 2) } };

        /// <summary>
        /// Every sprite passed to Build, and the source ReplaceAvatar draws replacements from.
        /// </summary>
        private List<Sprite> m_spriteList;
        /// <summary>
        /// The sprites in play. Pool and objective x values index this list, and ReplaceAvatar
        /// overwrites its entries in place.
        /// </summary>
        private List<Sprite> m_selectedSprites;
        /// <summary>
        /// Tints in play, indexed by pool and objective y values.
        /// </summary>
        private List<Color32> m_selectedColors;

        /// <summary>
        /// The same list object the caller receives through Build's ref parameter, so ReplaceAvatar
        /// recolors the very items the caller holds.
        /// </summary>
        private List<Outsider_Element> m_outsiderItems;
        /// <summary>
        /// Every item placed on any card, in card order.
        /// </summary>
        private List<LevelItem> m_objectiveItems;
    

        /// <summary>
        /// Preconditions: itemsParents needs at least itemCount entries, the chosen pool needs at
        /// least itemCount rows, and every objective row needs at least onCardCount entries.
        /// outsiderItems is replaced with a new list rather than appended to.
        /// </summary>
        public void Build(LevelModel levelModel, List<Transform> itemsParents, ICollection<Sprite> sprites, GameObject itemPrefab, ref List<Outsider_Element> outsiderItems, GameObject cardPrefab, ICardController cardsController)
        {
            // Copied, so ReplaceAvatar draws from the sprites as they were at build time.
            m_spriteList = new List<Sprite>(sprites);
           
            int itemCount;
            int onCardCount;
            int colorCount;

            Vector2Int[] pool;
            Vector2Int[][] objectives;

            // Any type other than outsiderHard or outsiderEasy, including an unknown string, falls
            // through to the normal tables.
            if (levelModel.Type == "outsiderHard")
            {
                itemCount = ApplicationContainer.Instance.GlobalConst.HARD_POOLSIZE;
                onCardCount = ApplicationContainer.Instance.GlobalConst.HARD_ONCARD_COUNT;
                colorCount = ApplicationContainer.Instance.GlobalConst.HARD_COLOR_COUNT;

                pool = HARD_POOL;
                objectives = HARD_OBJECTIVES;
            }
            else if (levelModel.Type == "outsiderEasy")
            {
                itemCount = ApplicationContainer.Instance.GlobalConst.EASY_POOLSIZE;
                onCardCount = ApplicationContainer.Instance.GlobalConst.EASY_ONCARD_COUNT;
                colorCount = ApplicationContainer.Instance.GlobalConst.EASY_COLOR_COUNT;

                pool = EASY_POOL;

                // The six easy rows are listed three times. Build never reuses an objective index,
                // so this gives up to 18 distinct indices to draw from, and the same card contents
                // may repeat within a round.
                List<Vector2Int[]> ob = new List<Vector2Int[]>();

                ob.AddRange(EASY_OBJECTIVES);
                ob.AddRange(EASY_OBJECTIVES);
                ob.AddRange(EASY_OBJECTIVES);
                objectives = ob.ToArray();
            }       
            else
            {
                itemCount = ApplicationContainer.Instance.GlobalConst.NORMAL_POOLSIZE;
                onCardCount = ApplicationContainer.Instance.GlobalConst.NORMAL_ONCARD_COUNT;
                colorCount = ApplicationContainer.Instance.GlobalConst.NORMAL_COLOR_COUNT;

                pool = NORMAL_POOL;
                objectives = NORMAL_OBJECTIVES;
            }

            // Chosen once per Build; every board and card item indexes into these two lists.
            m_selectedSprites = ApplicationContainer.Instance.Utility.ListOperation.RandomSelect(m_spriteList, itemCount);
            m_selectedColors = ApplicationContainer.Instance.Utility.ListOperation.RandomSelect(COLORS, colorCount);


            Card card = null;
            List<Card> cards = new List<Card>();

            outsiderItems = new List<Outsider_Element>();
            m_objectiveItems = new List<LevelItem>();
            m_outsiderItems = outsiderItems;        

            // Board item i goes under itemsParents[i], which is activated first. Board items are
            // placed at half scale and are clickable.
            for (int i = 0; i < itemCount; i++)
            {
                itemsParents[i].gameObject.SetActive(true);
                outsiderItems.Add(BuildItem(itemPrefab, itemsParents[i], new Vector3(0, 0.1f, -0.1f), Vector3.one * 0.5f, m_selectedSprites[pool[i].x], m_selectedColors[pool[i].y], true));
            }

            // objectivesPool records the objective indices already used, and distance carries the
            // last index forward. ansver holds the previous card's answer and starts at (0,0), so
            // the first card cannot be one whose answer is pool entry (0,0).
            List<int> objectivesPool = new List<int>();
            int distance = 0;
            Vector2Int ansver = Vector2Int.zero;
            bool selected = false;
            for (int i = 0; i < levelModel.CardSpot; i++) {
                int randomOffset;
                List<Vector2Int> ansvers;
                
                do {
                    // Steps 10 to 29 places forward from the last index and wraps around, since
                    // the integer Random.Range excludes its upper bound. Example on the 60 normal
                    // rows: last index 50 plus 25 gives 75 % 60 = 15.
                    randomOffset = (distance + Random.Range(10, 30)) % objectives.Length;
                    ansvers = FindAnsvers(pool, new List<Vector2Int>(objectives[randomOffset]));

                    distance = randomOffset;             
                    // A row is taken only if it is unused, leaves exactly one board item sharing
                    // no shape or color with the card, and that item differs from the previous
                    // card's answer. The loop has no other exit, so CardSpot must not exceed the
                    // number of rows that can meet these conditions.
                    selected = !objectivesPool.Contains(randomOffset) && ansvers.Count == 1 && ansvers[0] != ansver;
                } while (!selected);
                ansver = ansvers[0];

                objectivesPool.Add(randomOffset);

                // Each card is parented under the controller's transform before the cards are
                // handed to it as a stack.
                card = GameObject.Instantiate(cardPrefab, cardsController.transform).GetComponent<Card>();
                cards.Add(card);
                List<LevelItem> cardItem = new List<LevelItem>();

                // Reads the first onCardCount entries of the row. Card items are full size and not
                // clickable.
                for (int j = 0; j < onCardCount; j++)
                {
                 
                    Outsider_Element element = BuildItem(itemPrefab, card.transform, new Vector3(0, 0, -0.1f), Vector3.one, m_selectedSprites[objectives[randomOffset][j].x], m_selectedColors[objectives[randomOffset][j].y], false);
                    cardItem.Add(element);
                }
                card.AssignItems(cardItem, false, false);

                // Recorded so that ReplaceAvatar can restyle any card item that shows a replaced
                // sprite or color.
                m_objectiveItems.AddRange(cardItem);
            }

            // Existing stacks are cleared first. The built cards then form one stack, and an empty
            // stack is created with the first flag set.
            cardsController.DestroyAllStacks();
            cardsController.InitializeStack(cards, false, false);
            cardsController.InitializeStack(new List<Card>(), true, false);
        }

        /// <summary>
        /// Instantiates the prefab under parent, initializes its Outsider_Element component, then
        /// sets the local placement relative to that parent. The prefab must carry that component.
        /// </summary>
        private Outsider_Element BuildItem(GameObject itemPrefab, Transform parent, Vector3 localPosition, Vector3 localScale, Sprite sprite, Color32 color, bool interactable)
        {
            Outsider_Element targetElement = GameObject.Instantiate(itemPrefab, parent).GetComponent<Outsider_Element>();

            targetElement.Initialize(sprite, color, interactable);
            targetElement.gameObject.transform.localPosition = localPosition;
            targetElement.gameObject.transform.localScale = localScale;

            return targetElement;
        }


        /// <summary>
        /// Swaps a board item's sprite and color for ones not currently in play and carries the
        /// change to every item that showed them. itemOrigin's sprite and color must be present in
        /// the selected lists; otherwise IndexOf returns -1 and the index write throws.
        /// </summary>
        public void ReplaceAvatar(LevelItem itemOrigin)
        {
            Sprite sprite;
            // Repeats until it finds a sprite not in play, so the sprite list must hold more
            // sprites than were selected.
            do
            {
                sprite = m_spriteList[Random.Range(0, m_spriteList.Count)];
            } while (m_selectedSprites.Contains(sprite));
            // The new sprite takes the old one's slot, which keeps the list length and all other
            // indices unchanged.
            m_selectedSprites[m_selectedSprites.IndexOf(itemOrigin.SpriteRenderer.sprite)] = sprite;

            // The same draw for the tint, which needs at least one palette color missing from
            // m_selectedColors.
            Color color;
            do
            {
                color = COLORS[Random.Range(0, COLORS.Length)];
            } while (m_selectedColors.Contains(color));

            m_selectedColors[m_selectedColors.IndexOf(itemOrigin.SpriteRenderer.color)] = color;

            // Card items are matched on sprite and color separately, since a card item may share
            // only one of the two with itemOrigin.
            foreach (var item in m_objectiveItems)
            {
                if (item.SpriteRenderer.sprite == itemOrigin.SpriteRenderer.sprite)
                    item.SpriteRenderer.sprite = sprite;

                if (item.SpriteRenderer.color == itemOrigin.SpriteRenderer.color)
                    item.SpriteRenderer.color = color;
            }

            // Only colors are passed on here: each pool gives every board item its own sprite
            // index, so no other board item shows itemOrigin's sprite, while several may share its
            // color.
            foreach (var item in m_outsiderItems)
            {
                if (item != itemOrigin && item.SpriteRenderer.color == itemOrigin.SpriteRenderer.color)
                    item.SpriteRenderer.color = color;
            }

            // itemOrigin is changed last because both loops above compare against its old sprite
            // and color.
            itemOrigin.SpriteRenderer.sprite = sprite;
            itemOrigin.SpriteRenderer.color = color;
        }

        /// <summary>
        /// Returns every pool entry that passes HaveUnickProperties for the objective, in pool
        /// order. Build accepts the objective only when this list holds exactly one entry.
        /// </summary>
        private List<Vector2Int> FindAnsvers(Vector2Int[] ansveres, List<Vector2Int> objective)
        {
            List<Vector2Int> ansvers = new List<Vector2Int>();
            for (int i = 0; i < ansveres.Length; i++)
            {
                if(HaveUnickProperties(ansveres[i], objective))
                    ansvers.Add(ansveres[i]);
            }

            return ansvers;
        }

        private bool HaveUnickProperties(Vector2Int ansver, List<Vector2Int> objective)
        {
            // True only if no objective item uses the candidate's sprite index (x) and none uses
            // its color index (y). An empty objective lets every candidate pass.
            bool shapeUnick = objective.FindAll(item => item.x == ansver.x).Count == 0;
            bool colorUnick = objective.FindAll(item => item.y == ansver.y).Count == 0;

            return colorUnick && shapeUnick;
        }
    }
}
