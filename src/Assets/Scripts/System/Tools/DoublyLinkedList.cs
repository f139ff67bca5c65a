/*
 * A generic doubly linked list that keeps head, tail and a running count in step: every add,
 * insert, move and remove rewires Previous/Next links and adjusts count. The index-based methods
 * use count to choose between prepending, appending or walking forward from the head. Lookups by
 * value compare with Equals and stop at the first match. Plain enumeration runs head to tail,
 * BackEnumerator runs tail to head, and ToList copies the forward order into a List<T>.
 */
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools
{
    public class DoublyLinkedList<T> : IEnumerable<T>
    {
        /// <summary>
        /// Holds one value and both links; the private AddFirst/AddLast overloads take an existing
        /// node, so SetIndex can move a node without allocating a new one.
        /// </summary>
        private class DoublyNode<T1>
        {
            public T1 Data { get; set; }
            public DoublyNode<T1> Previous { get; set; }
            public DoublyNode<T1> Next { get; set; }
            public DoublyNode(T1 data)
            {
                Data = data;
            }
        }

        /// <summary>
        /// head is null exactly when count is zero; tail is the last node, or null when empty.
        /// </summary>
        DoublyNode<T> head;
        DoublyNode<T> tail;
        int count;


        // Возвращаем первый элемент. Возвращаем default(T), если список пуст
        public T First
        {
            get
            {
                if (head == null) return default(T);
                return head.Data;
            }
        }

        // Возвращаем последний элемент
        public T Last
        {
            get
            {
                if (tail == null) return default(T);
                return tail.Data;
            }
        }

        // Добавление в конец
        public void AddLast(T data)
        {
            DoublyNode<T> node = new DoublyNode<T>(data);

            // On an empty list the new node becomes head, and the shared tail assignment below
            // makes it the tail as well.
            if (head == null)
                head = node;
            else
            {
                tail.Next = node;
                node.Previous = tail;
            }

            tail = node;
            count++;
        }

        // Добавление в начало
        public void AddFirst(T data)
        {
            DoublyNode<T> node = new DoublyNode<T>(data);
            DoublyNode<T> temp = head;

            node.Next = temp;
            head = node;
            // When the list was empty, the new node is also the tail; otherwise the old head needs
            // its back-link pointed at the new node.
            if (count == 0)
                tail = head;
            else
                temp.Previous = node;

            count++;
        }

        // Добавление в конец
        private void AddLast(DoublyNode<T> node)
        {
            // Clearing Next matters because a node moved by SetIndex still carries its old forward
            // link.
            node.Next = null;
            if (head == null)
                head = node;
            else
            {
                tail.Next = node;
                node.Previous = tail;
            }

            tail = node;
            count++;
        }

        // Добавление в начало
        private void AddFirst(DoublyNode<T> node)
        {
            // Previous is reset for the same reason: a moved node may still point back into its
            // old position.
            node.Previous = null;
            DoublyNode<T> temp = head;
            node.Next = temp;
            head = node;

            if (count == 0)
                tail = head;
            else
                temp.Previous = node;


            count++;
        }

        // Добавление по индексу
        public void Insert(T data, int index)
        {
            // index must lie in 0..count; index == count appends at the end.
            if (index == 0)
                AddFirst(data);
            else if (index == count)
                AddLast(data);
            else
            {
                DoublyNode<T> current = head;
                // The pre-decrement stops one node before the target; for index 3 the loop steps
                // twice, leaving current on node 2, and the new node becomes node 3.
                while (--index > 0)
                    current = current.Next;

                DoublyNode<T> setNode = new DoublyNode<T>(data);

                // The next node's back-link is fixed before current.Next is overwritten through
                // setNode.Previous.Next, so no link is lost.
                setNode.Next = current.Next;
                setNode.Next.Previous = setNode;
                setNode.Previous = current;
                setNode.Previous.Next = setNode;
                count++;
            }
        }


        // Перемещение по индексу
        public void SetIndex(T data, int index)
        {
            // Moves the first node equal to data to position index; when no node matches, the list
            // is unchanged.
            DoublyNode<T> node = head; // начинаем с головного элемента

            while (node != null)
            {
                if (node.Data.Equals(data))
                    break;
                node = node.Next;
            }

            if (node != null)
            {

                if (node.Next != null)
                    node.Next.Previous = node.Previous;
                else
                    tail = node.Previous;

                if (node.Previous != null)
                    node.Previous.Next = node.Next;
                else
                    head = node.Next;

                // The count drops while the node is detached, so index is measured in the shorter
                // list: for [A,B,C] with SetIndex(A,2), the list becomes [B,C] with count 2, index
                // equals count, and A is appended to give [B,C,A].
                count--;


                if (index == 0)
                    AddFirst(node);
                else if (index == count)
                    AddLast(node);
                else
                {
                    DoublyNode<T> current = head;
                    while (--index > 0)
                        current = current.Next;

                    // Both links of the moved node are overwritten here, so its stale links from
                    // the old position do no harm.
                    node.Next = current.Next;
                    node.Next.Previous = node;
                    node.Previous = current;
                    node.Previous.Next = node;
                    count++;
                }
            }
        }

        // Удаление по значению
        public bool Remove(T data)
        {
            // Only the first matching node is unlinked; the method returns false when nothing
            // matches.
            DoublyNode<T> node = head; // начинаем с головного элемента

            while (node != null)
            {
                if (node.Data.Equals(data))
                    break;
                node = node.Next;
            }
            if (node != null)
            {

                if (node.Next != null)
                    node.Next.Previous = node.Previous;
                else
                    tail = node.Previous; // Переносим хвост назад

                if (node.Previous != null)
                    node.Previous.Next = node.Next;
                else
                    head = node.Next; // Переносим головной элемент вперед

                count--;
                return true;
            }
            return false;
        }

        // Вернуть количество элементов в коллекции
        public int Count => count;

        // Вернуть true  если коллекция пустая
        public bool IsEmpty => count == 0;

        // Очистить коллекцию
        public void Clear()
        {
            // Dropping head and tail releases every node at once; the nodes are not unlinked one
            // by one.
            head = null;
            tail = null;
            count = 0;
        }

        // Вернуть true, если элемент есть в коллекции
        public bool Contains(T data)
        {
            DoublyNode<T> current = head;
            while (current != null)
            {
                if (current.Data.Equals(data))
                    return true;
                else
                    current = current.Next;
            }
            return false;
        }


        /// <summary>
        /// Перечислить коллекцию
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator delegates to the generic iterator below.
            return (this as IEnumerable<T>).GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // The iterator follows Next links lazily, one step per MoveNext.
            DoublyNode<T> current = head;
            while (current != null)
            {
                yield return current.Data;
                current = current.Next;
            }
        }

        // Перечислить элементы с конца
        public IEnumerable<T> BackEnumerator()
        {
            DoublyNode<T> current = tail;
            while (current != null)
            {
                yield return current.Data;
                current = current.Previous;
            }
        }

        // Función ToList que convierte la lista doblemente enlazada a una lista de C#
        public List<T> ToList()
        {
            List<T> lista = new List<T>();

            DoublyNode<T> current = head;
            while (current != null)
            {
                lista.Add(current.Data);
                current = current.Next;
            }

            return lista;
        }

    }
}
