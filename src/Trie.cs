/*
 * A prefix tree mapping case-insensitive keys made of a to z, 0 to 9 and underscore to values.
 * Add, Find and FindMatchingKeys all lowercase the key and then walk one child per character from
 * the root. A node holds a value only where a whole key ends, so prefixes of keys exist as nodes
 * without values. FindMatchingKeys reaches the node for the prefix and then collects every key
 * stored beneath it, rebuilding each key's characters from the child indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Trie<TValue> where TValue : class
{
    private class Node
    {
        public TValue Value;

        /// <summary>
        /// Child slots 0 to 25 are 'a' to 'z', 26 to 35 are '0' to '9', and 36 is '_', as computed
        /// by CalcIndex.
        /// </summary>
        public Node[] Children = new Node[37]; // [a-z] + [0-9] + _ count  = 37
    };

    private Node _root = new Node();
    
    public Trie()
    {
    }

    /// <summary>
    /// A missing path and a path that ends on a prefix-only node both return null. For example,
    /// after Add("help"), Find("he") returns null.
    /// </summary>
    public TValue  Find ( string key )
    {
        TValue value = null;

        char[] charArray = key.ToLower ( ).ToCharArray ( );
        Node node = FindRecursive ( charArray, 0, _root );

        if ( node != null )
        {
            value = node.Value;
        }

        return value;
    }

    private Node FindRecursive ( char[] key, int keyIdx, Node node )
    {
        Node result = null;

        if ( keyIdx < key.Length )
        {
            int index = CalcIndex ( key[keyIdx] );
            keyIdx++;

            if ( index >= 0 && index < node.Children.Length )
            {
                var childNode = node.Children[index];
                if ( childNode != null )
                {
                    result = FindRecursive ( key, keyIdx, childNode );
                }
            }

        }
        else
        {
            result = node;
        }

        return result;
    }

    /// <summary>
    /// The returned keys begin with startKey exactly as passed, with its original casing, followed
    /// by lowercase characters rebuilt from child indices. A prefix that is not found leaves result
    /// unchanged.
    /// </summary>
    public void FindMatchingKeys ( string startKey, List<string> result )
    {
        char[] charArray = startKey.ToLower ( ).ToCharArray ( );
        Node node = FindRecursive( charArray, 0, _root );

        if ( node != null )
        {
            var keys = CollectAllNodeKeysWithValuePair ( node, startKey );
            result.AddRange ( keys );
        }
    }

    /// <summary>
    /// Walks depth-first, listing a node's own key before its children and visiting children in
    /// index order: letters, then digits, then underscore. For example, with "go", "go2" and "goal"
    /// stored, the prefix "go" yields "go", "goal", "go2".
    /// </summary>
    private IEnumerable<string> CollectAllNodeKeysWithValuePair(Node node, string startString)
    {
        List<string> result = new List<string>();

        if(node.Value != null)
        {
            result.Add( startString );
        }

        for ( int i = 0; i < node.Children.Length; i++ )
        {
            Node child = node.Children[i];
            if ( child != null )
            {
                char c = CalcIdxToChar ( i );
                var subResult = CollectAllNodeKeysWithValuePair ( child, startString + c );
                result.AddRange ( subResult );
            }
        }

        return result;
    }

    public void Add(string key, TValue value)
    {
        char[] charArray = key.ToLower ( ).ToCharArray ( );

        AddRecursive ( charArray, 0, value, _root );
    }

    private void AddRecursive ( char[] key, int keyIdx, TValue value, Node node )
    {
        if(keyIdx < key.Length)
        {
            int index = CalcIndex ( key[keyIdx] );

            if(node.Children[index] == null)
            {
                node.Children[index] = new Node ( );
            }

            AddRecursive ( key, keyIdx + 1, value, node.Children[index] );
        }
        else
        {
            node.Value = value;
        }
    }

    /// <summary>
    /// Maps 'a' to 0, '0' to 26 and '_' to 36. Any other character gives -1, which FindRecursive
    /// treats as no match.
    /// </summary>
    private static int CalcIndex(char input)
    {
        int value = -1;

        if(input >= 'a' && input <= 'z')
        {
            value = input - 'a';
        }
        else if(input >= '0' && input <= '9')
        {
            value = 26 + input - '0';
        }
        else if(input == '_')
        {
            value = 26 + 10;
        }

        return value;
    }

    private static char CalcIdxToChar ( int index )
    {
        int c = 0;

        if ( index >= 0 && index < 26 )
        {
            c = index + 'a';
        }
        else if ( index >= 26 && index <= 35 )
        {
            c = index - 26 + '0';
        }
        else if ( index == 36 )
        {
            c = '_';
        }

        return (char)c;
    }
};
